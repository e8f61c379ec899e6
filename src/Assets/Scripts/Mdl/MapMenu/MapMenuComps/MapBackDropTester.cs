/*
 * Debug overlay with three on-screen buttons that swap the map backdrop between a dynamic grid, a
 * Unity grid prefab and a sprite image. Each button is drawn only while its own backdrop is
 * absent. A click destroys the other two backdrops and instantiates its prefab from Resources
 * under this transform, so after any click exactly one of the three exists. Only the dynamic grid
 * is wired to the camera panner, through InitGrid.
 */
using Assets.Scripts.App.Commands;
using App.EvneMex;
using UnityEngine;

namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
  public class MapBackDropTester : MonoBehaviour {

    /// <summary>
    /// Handed to the dynamic grid when it is created; the other two backdrops do not use it.
    /// </summary>
    public CameraPanAndZoom panner;

    public RallarexMapGrid fenbetoGrid;
    public GameObject unityGrid;

    public GameObject backDropImage;

    private void Awake() {

    }

    // Use this for initialization
    void Start() {
    }

    private void OnGUI() {

      // The && short-circuits, so while a dynamic grid exists this button is not drawn at all and
      // cannot be clicked.
      if (fenbetoGrid == null && GUI.Button(new Rect(10, 10, 180, 40), "Dinamik Grid Kullan")) {

        if (unityGrid) {
          Destroy(unityGrid);
          unityGrid = null;
        }

        if (backDropImage) {
          Destroy(backDropImage);
          backDropImage = null;
        }

        RallarexMapGrid prefab = Resources.Load<RallarexMapGrid>("Prefabs/Map/fenbeto_floor_grid");

        fenbetoGrid = Instantiate(prefab, this.transform, false);
        // InitGrid must run right after instantiation, because this is the only place the grid
        // receives the panner.
        fenbetoGrid.InitGrid(panner);


        // Asks Unity to release loaded assets that nothing references any more; the same call
        // follows each of the three swaps.
        Resources.UnloadUnusedAssets();

      }

      if (unityGrid == null && GUI.Button(new Rect(200, 10, 180, 40), "Unity Grid Kullan")) {

        if (fenbetoGrid) {
          Destroy(fenbetoGrid.gameObject);
          fenbetoGrid = null;
        }

        if (backDropImage) {
          Destroy(backDropImage);
          backDropImage = null;
        }

        GameObject prefab = Resources.Load<GameObject>("Prefabs/Map/MapGrid");

        unityGrid = Instantiate(prefab, this.transform, false);

        Resources.UnloadUnusedAssets();

      }

      if (backDropImage == null && GUI.Button(new Rect(400, 10, 180, 40), "Texture Kullan")) {

        if (fenbetoGrid) {
          Destroy(fenbetoGrid.gameObject);
          fenbetoGrid = null;
        }

        if (unityGrid) {
          Destroy(unityGrid);
          unityGrid = null;
        }





        GameObject prefab = Resources.Load<GameObject>("Prefabs/Map/bgSprite");

        backDropImage = Instantiate(prefab, this.transform, false);

        Resources.UnloadUnusedAssets();


      }
    }

    public void IniView(SceneResDm sceneDm) {
    }
  }
}
