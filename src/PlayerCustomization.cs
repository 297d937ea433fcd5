/*
 * Applies the stored customization to the in-game player model and refreshes its portrait.
 * SetCustomization sets the selected skin texture, shows the selected magic mesh with a copy of
 * its material, and applies the phenotype blend shapes. It then renders the avatar camera once
 * into a texture shown on a RawImage. It runs on Start and again whenever
 * CustomizationSkinController closes its menu.
 */
using System;
using DG.Tweening;
using VallaTra.Data;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace VallaTra.Menu.Customization
{
    public class PlayerCustomization : MonoBehaviour
    {
        [SerializeField] private RawImage avatar;
        [SerializeField] private Camera cameraAvatar;
        [SerializeField] private SkinnedMeshRenderer playerSkinnedMeshRenderer;
        [SerializeField] private SkinnedMeshRenderer magicPlayer;

        private CustomizationData data;
        [HideInInspector] public Texture2D playerTexture;

        private void Awake()
        {
            // Cached in Awake so SetCustomization works even if another component calls it before
            // this Start.
            data = GameData.Instance.customiztionData;
        }

        private void Start()
        {
            SetCustomization();
        }

        public void SetCustomization()
        {
            // Renderer.material gives this renderer its own material instance, so the texture swap
            // doesn't alter the shared asset.
            ApplySkin(data.skins, data.skinCurrentIndex, playerSkinnedMeshRenderer.material);
            ApplyMagic(data.magic, data.magicCurrentIndex, magicPlayer);
            
            SetAllBlendShapes(data.phenotype);
            
            SetupAvatar(cameraAvatar);
        }

        private void SetupAvatar(Camera camera)
        {
            // The portrait size is fixed at 170 by 170 pixels, and the render texture gets a
            // 24-bit depth buffer.
            int textureWidth = 170;
            int textureHeight = 170;
            camera.enabled = true;
            
            var renderTexture = new RenderTexture(textureWidth, textureHeight, 24);
            
            camera.targetTexture = renderTexture;
            
            playerTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.ARGB32, false);
            
            // ReadPixels copies from RenderTexture.active, so the camera must render into the
            // texture and that texture must be made active before the read. Both are reset
            // afterwards so later rendering isn't redirected.
            camera.Render();
            RenderTexture.active = renderTexture;
            playerTexture.ReadPixels(new Rect(0, 0, textureWidth, textureHeight), 0, 0);
            
            camera.targetTexture = null;
            RenderTexture.active = null;
            
            Destroy(renderTexture);
            
            camera.enabled = false;
            
            // Apply uploads the read pixels to the GPU; without it the RawImage would not show the
            // new portrait.
            playerTexture.Apply();
            avatar.texture = playerTexture;
        }
        
        private void ApplyMagic(Dress[] magic, int magicCurrentIndex, SkinnedMeshRenderer magicPlayer)
        {
            // Hidden first, and shown again only when the selected entry and its material both
            // exist.
            magicPlayer.gameObject.SetActive(false);

            if (magic[magicCurrentIndex] != null && magic[magicCurrentIndex].material != null)
            {
                magicPlayer.gameObject.SetActive(true);
                // A new Material copy, so the magic renderer doesn't share or change the item's
                // material asset.
                magicPlayer.material = new Material(magic[magicCurrentIndex].material);
            }
        }

        /// <summary>
        /// Uses the same field-to-shape pairing as CustomizationPhenotype, so the in-game model
        /// matches the menu preview.
        /// </summary>
        private void SetAllBlendShapes(CustomizationData.Phenotype phenotype)
        {
            SetBlendShape(CustomizationPhenotype.BlendShapes.Snow, phenotype.backFeetWide);
            SetBlendShape(CustomizationPhenotype.BlendShapes.Fennec, phenotype.bigEyes);
            SetBlendShape(CustomizationPhenotype.BlendShapes.BellyWide, phenotype.frontFeetWide);
            SetBlendShape(CustomizationPhenotype.BlendShapes.Cheeks, phenotype.thickTail);
            SetBlendShape(CustomizationPhenotype.BlendShapes.BigEyes, phenotype.thinTail);
            SetBlendShape(CustomizationPhenotype.BlendShapes.ThickTail, phenotype.snow);
            SetBlendShape(CustomizationPhenotype.BlendShapes.BackFeetWide, phenotype.fennec);
            SetBlendShape(CustomizationPhenotype.BlendShapes.ThinTail, phenotype.cheeks);
            SetBlendShape(CustomizationPhenotype.BlendShapes.FrontFeetWide, phenotype.bellyWide);
            SetBlendShape(CustomizationPhenotype.BlendShapes.ManeWolf, phenotype.maneWolf);
            SetBlendShape(CustomizationPhenotype.BlendShapes.Neck, phenotype.neck);
        }

        private void SetBlendShape(CustomizationPhenotype.BlendShapes blendShape, int value)
        {
            playerSkinnedMeshRenderer.SetBlendShapeWeight((int)blendShape, value);
        }

        private void ApplySkin(Skin[] skins, int skinCurrentIndex, Material playerSkinMaterial)
        {
            playerSkinMaterial.SetTexture("_MainTex", skins[skinCurrentIndex].playerSkin);
        }

        /// <summary>
        /// Enables a child found by name under dressTransform and gives any MeshRenderer or
        /// SkinnedMeshRenderer on it a copy of the entry's material. An entry with an empty
        /// dressName does nothing.
        /// </summary>
        private void InstantiateDress(Dress[] dress, int dressIndex, Transform dressTransform, GameObject instanceObj)
        {
            if (dress[dressIndex].dressName != string.Empty)
            {
                instanceObj = dressTransform.Find(data.magic[dressIndex].dressName).gameObject;
                instanceObj.SetActive(true);

                if (dress[dressIndex].material != null)
                {
                    MeshRenderer meshRenderer = instanceObj.GetComponent<MeshRenderer>();

                    if (meshRenderer != null)
                    {
                        meshRenderer.material = new Material(dress[dressIndex].material);
                    }

                    SkinnedMeshRenderer clothRenderer = instanceObj.GetComponent<SkinnedMeshRenderer>();

                    if (clothRenderer != null)
                    {
                        clothRenderer.material = new Material(dress[dressIndex].material);
                    }
                }
            }
        }
    }
}
