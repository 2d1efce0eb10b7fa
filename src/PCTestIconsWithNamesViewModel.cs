/*
 * Test UI that lists resources, citizen statuses, laws, tech tree perks and tokens. For each asset
 * set it clones a template row per asset under the template's parent, fills in the translated name
 * and icon, and then destroys the template. OnCloseButton unloads the test scene.
 */
using PC;
using PC.Citizens.Needs;
using PC.Laws;
using PC.Logistics;
using Sirenix.OdinInspector;
using PC.Tokens;
using PC.Extensions;
using PC.TechTree;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scriptable object holding one int.
/// </summary>
public class TestSOClass : SerializedScriptableObject
{
    public int Variable;
}

public class PCTestIconsWithNamesViewModel : MonoBehaviour
{
    /// <summary>
    /// Each asset set pairs with the prefab field below it, a template row whose parent receives
    /// the clones.
    /// </summary>
    public PCResourceAssetSet ResourceAssetSet;
    public GameObject ResourcePrefab;
    public PCCitizenStatusAssetSet CitizenStatusAssetSet;
    public GameObject StatusPrefab;
    public PCLawAssetSet LawAssetSet;
    public GameObject LawPrefab;
    public PCTechTreePerksAssetSet TechTreePerkAssetSet;
    public GameObject TechTreePerkPrefab;
    public PCTokenAssetSet TokenAssetSet;
    public GameObject TokenPrefab;

    /// <summary>
    /// This runs once, when the component first starts: the templates are gone after it.
    /// </summary>
    private void Start()
    {
        foreach (PCResourceAsset asset in this.ResourceAssetSet.GetAssets())
        {
            // The clone is parented to the template's parent, next to the template, and copies the
            // template's current state.
            var gameObject = Instantiate(ResourcePrefab, this.ResourcePrefab.transform.parent);
            // Takes the first TextMeshProUGUI found in the clone's hierarchy.
            gameObject.GetComponentInChildren<TextMeshProUGUI>().text = asset.Data.NameKey.GetTranslationFromId();
            // Uses the second Image found in the hierarchy, so each template needs at least two
            // Image components, or the index throws.
            gameObject.GetComponentsInChildren<Image>()[1].sprite = asset.Icon;
        }
        
        Destroy(this.ResourcePrefab);
        
        foreach (PCCitizenStatusAsset asset in CitizenStatusAssetSet.GetAssets())
        {
            var gameObject = Instantiate(StatusPrefab, this.StatusPrefab.transform.parent);
            gameObject.GetComponentInChildren<TextMeshProUGUI>().text = asset.Data.NameKey.GetTranslationFromId();
            gameObject.GetComponentsInChildren<Image>()[1].sprite = asset.Icon;
        }

        Destroy(StatusPrefab);
        
        foreach (PCLawAsset asset in LawAssetSet.GetAssets())
        {
            var gameObject = Instantiate(LawPrefab, this.LawPrefab.transform.parent);
            gameObject.GetComponentInChildren<TextMeshProUGUI>().text = asset.Data.NameKey.GetTranslationFromId();
            gameObject.GetComponentsInChildren<Image>()[1].sprite = asset.Icon;
        }

        Destroy(this.LawPrefab);
        
        foreach (PCTechTreePerkAsset asset in TechTreePerkAssetSet.GetAssets())
        {
            var gameObject = Instantiate(TechTreePerkPrefab, this.TechTreePerkPrefab.transform.parent);
            gameObject.GetComponentInChildren<TextMeshProUGUI>().text = asset.Data.NameKey.GetTranslationFromId();
            gameObject.GetComponentsInChildren<Image>()[1].sprite = asset.Icon;
        }

        Destroy(this.TechTreePerkPrefab);
        
        foreach (PCTokenAsset asset in TokenAssetSet.GetAssets())
        {
            var gameObject = Instantiate(TokenPrefab, this.TokenPrefab.transform.parent);
            gameObject.GetComponentInChildren<TextMeshProUGUI>().text = asset.Data.NameKey.GetTranslationFromId();
            gameObject.GetComponentsInChildren<Image>()[1].sprite = asset.Icon;
        }
        
        Destroy(this.TokenPrefab);
    }

    public void OnCloseButton()
    {
        // Unloads the scene by name asynchronously; the returned operation is not awaited.
        SceneManager.UnloadSceneAsync("PCTestUIIcons");
    }
}

/// <summary>
/// Plain pair of a display name and an icon, both set through the constructor.
/// </summary>
public class PCTestIconWithNameModel
{
    public string Name;
    public Sprite Icon;

    public PCTestIconWithNameModel(string name, Sprite icon)
    {
        this.Name = name;
        this.Icon = icon;
    }
}
