// The host's part: scene PCTestUIIcons, built as its scene file would build it.
using UnityEngine;
using UnityEngine.UI;
using Example;
using PC.Citizens.Needs;
using PC.Laws;
using PC.Logistics;
using PC.TechTree;
using PC.Tokens;

namespace Example
{
    /// <summary>
    /// Builds a canvas panel with one template row per asset set (resources, citizen statuses,
    /// laws, tech tree perks, tokens), each set paired with its row on the view model, and a close
    /// button calling OnCloseButton.
    /// </summary>
    public static class UIIconsScene
    {
        public static Scene Build(Host host)
        {
            Scene scene = Engine.BeginScene("PCTestUIIcons");
            GameObject canvas = Example.Build.Object("Canvas");
            GameObject panel = Example.Build.Object("IconsPanel", canvas);
            var view = panel.AddComponent<PCTestIconsWithNamesViewModel>();
            view.ResourceAssetSet = host.Assets.Load<PCResourceAssetSet>("PCResourceAssetSet");
            // Each asset set is loaded from host.Assets by its type's name and set just before its
            // prefab.
            view.ResourcePrefab = Row(panel, "Resources");
            view.CitizenStatusAssetSet = host.Assets.Load<PCCitizenStatusAssetSet>("PCCitizenStatusAssetSet");
            view.StatusPrefab = Row(panel, "CitizenStatuses");
            view.LawAssetSet = host.Assets.Load<PCLawAssetSet>("PCLawAssetSet");
            view.LawPrefab = Row(panel, "Laws");
            view.TechTreePerkAssetSet = host.Assets.Load<PCTechTreePerksAssetSet>("PCTechTreePerksAssetSet");
            view.TechTreePerkPrefab = Row(panel, "TechTreePerks");
            view.TokenAssetSet = host.Assets.Load<PCTokenAssetSet>("PCTokenAssetSet");
            view.TokenPrefab = Row(panel, "Tokens");
            Example.Build.Button("CloseButton", panel, "Close", view.OnCloseButton);
            return scene;
        }

        /// <summary>A list and its template row: a background image, the name and the icon.</summary>
        private static GameObject Row(GameObject panel, string list)
        {
            // Row makes the named list under the panel and one Row under it, and returns the row,
            // not the list, as the prefab; the list is reached only through the row's parent.
            GameObject row = Example.Build.Object("Row", Example.Build.Object(list, panel));
            row.AddComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f);
            // The Name text starts as Template.
            Example.Build.Text("Name", row, "Template");
            Example.Build.Add<Image>("Icon", row);
            return row;
        }
    }
}
