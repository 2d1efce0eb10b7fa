/*
 * Orthographic camera control for the pathfinding gym. It centres on the map at start and whenever
 * the gym controller raises EventRefreshPosition. Each frame it applies scroll-wheel zoom, then
 * middle-button drag panning, then clamps x and y to a range derived from the map's scale.
 */
using UnityEngine;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymCamera : MonoBehaviour
    {
        [SerializeField] private float Sensitivity = 0.01f;
        [SerializeField] private Camera Camera;
        [SerializeField] private Transform MapTransform;
        [SerializeField] private PCPathFindingGymController GymController;
        
        private Vector3? PreviousPostion;

        private void Start()
        {
            this.CenterPosition();
            this.GymController.EventRefreshPosition += this.CenterPosition;
        }

        private void Update()
        {
            this.UpdateZoom();
            this.UpdatePosition();
        }

        private void CenterPosition()
        {
            // Only x and y follow the map; z is kept, so the camera stays at its depth.
            Vector3 position = this.Camera.transform.position;
            position.x = this.MapTransform.position.x;
            position.y = this.MapTransform.position.y;
            
            this.Camera.transform.position = position;
        }

        private void UpdateZoom()
        {
            if (Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                // A positive axis value shrinks the view, zooming in: size 5 with 0.1 becomes 4.9.
                // The size never goes below 0.1.
                this.Camera.orthographicSize -= Input.GetAxis("Mouse ScrollWheel");
        
                if (this.Camera.orthographicSize < 0.1)
                {
                    this.Camera.orthographicSize = 0.1f;
                }
            }
        }
        
        private void UpdatePosition()
        {
            Vector3 position = this.Camera.transform.position;
            
            if (Input.GetMouseButton(2))
            {
                // The value is null on the first frame of a drag, so the camera does not jump by
                // the distance moved since the previous drag.
                if (this.PreviousPostion != null)
                {
                    var dif = Input.mousePosition - this.PreviousPostion.Value;
                    // The drag is normalized, so each frame moves a fixed step against the mouse
                    // direction, scaled by zoom: sensitivity 0.01 at size 5 gives 0.05 units.
                    position -= dif.normalized * (this.Sensitivity * this.Camera.orthographicSize);
                }

                this.PreviousPostion = Input.mousePosition;
            }
            else
            {
                this.PreviousPostion = null;
            }

            // Example: a map scaled 2000 wide allows x from 0 to 20. The clamp runs every frame,
            // whether or not a drag is happening.
            float maxX = this.MapTransform.localScale.x / 100;
            float maxY = this.MapTransform.localScale.y / 100;
            
            position.x = Mathf.Clamp(position.x, 0, maxX);
            position.y = Mathf.Clamp(position.y, 0, maxY);
            
            this.Camera.transform.position = position;
        }
    }
}
