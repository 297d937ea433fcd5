/*
 * Serializable item types stored in CustomizationData arrays: each has a bought flag and a price,
 * Skin adds a texture, and Dress adds a name and a material.
 */
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    [System.Serializable]
    public abstract class CustomizationItem
    {
        public bool bought;
        public int price;
    }

    [System.Serializable]
    public class Skin : CustomizationItem
    {
        public Texture2D playerSkin;
    }

    [System.Serializable]
    public class Dress : CustomizationItem
    {
        public string dressName;
        public Material material;
    }
}
