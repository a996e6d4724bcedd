/*
 * Panel of one-way scene-stripping actions for comparing rendering cost; DebugButton activates it.
 * Awake hides it at startup. Each UI button passes an int to DebugButtonClickHandler, which runs
 * one action and closes the panel. None of the actions keeps state to undo its changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
    public class DebugPanel : MonoBehaviour
    {
        [SerializeField]
        private Material defaultMaterial;

        /// <summary>
        /// Button ids 1 to 5 select an action; any other value only closes the panel.
        /// </summary>
        public void DebugButtonClickHandler(int button)
        {
            switch (button)
            {
                case 1:
                    this.DisableLightmaps();
                    break;
                case 2:
                    this.RemoveLights();
                    break;
                case 3:
                    this.SetDefaultMaterial();
                    break;
                case 4:
                    this.DisableCastReceiveShadows();
                    break;
                case 5:
                    this.RemoveTerrain();
                    break;
            }

            this.gameObject.SetActive(false);
        }

        public void CloseButtonClickHandler()
        {
            this.gameObject.SetActive(false);
        }

        private void DisableLightmaps()
        {
            // An empty array drops every baked lightmap. UnloadUnusedAssets then lets Unity free
            // lightmap textures that nothing references any more.
            LightmapSettings.lightmaps = new LightmapData[] { };
            Resources.UnloadUnusedAssets();
        }

        private void RemoveLights()
        {
            Light[] lights = Object.FindObjectsOfType<Light>();
            foreach (Light light in lights)
            {
                // The whole GameObject is destroyed, so any other components on a light's object
                // go with it.
                Destroy(light.gameObject);
            }
        }

        private void RemoveTerrain()
        {
            Terrain[] terrains = Object.FindObjectsOfType<Terrain>();
            foreach (Terrain terrain in terrains)
            {
                Destroy(terrain.gameObject);
            }
        }

        private void SetDefaultMaterial()
        {
            MeshRenderer[] meshRenderers = Object.FindObjectsOfType<MeshRenderer>();
            foreach (MeshRenderer meshRenderer in meshRenderers)
            {
                // Keeps one slot per existing material so that each submesh still gets a material,
                // all of them defaultMaterial.
                int materialCount = meshRenderer.materials.Length;
                Material[] newMaterials = new Material[materialCount];
                for (int i = 0; i < materialCount; i++)
                {
                    newMaterials[i] = this.defaultMaterial;
                }

                meshRenderer.materials = newMaterials;
            }
        }

        private void DisableCastReceiveShadows()
        {
            MeshRenderer[] meshRenderers = Object.FindObjectsOfType<MeshRenderer>();
            foreach (MeshRenderer meshRenderer in meshRenderers)
            {
                // Only MeshRenderer components are changed; other renderer types keep their shadow
                // settings.
                meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                meshRenderer.receiveShadows = false;
            }
        }

        private void Awake()
        {
            this.gameObject.SetActive(false);
        }
    }
}
