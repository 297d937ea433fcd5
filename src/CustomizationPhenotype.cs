/*
 * Lets the player shape the character mesh with eleven sliders, each bound to one blend shape
 * weight and one field of the phenotype stored in GameData's customization data. On Start the
 * stored values are pushed into the sliders and onto the mesh. Only after that are the slider
 * listeners registered, so those first assignments don't run through them. From then on, every
 * slider move writes its integer value back into the captured phenotype and re-applies the
 * matching blend shape through SetBlendShape.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Object = UnityEngine.Object;
using VallaTra.Utils;
using VallaTra.Data;

namespace VallaTra.Menu.Customization
{
    public class CustomizationPhenotype : MonoBehaviour
    {
        /// <summary>
        /// The ordinal of each member is used directly as the blend shape index on the mesh, so
        /// Fennec is 0 and Neck is 10. The order must match the mesh's blend shapes, and
        /// PlayerCustomization relies on the same order.
        /// </summary>
        public enum BlendShapes
        {
            Fennec,
            Snow,
            Cheeks,
            BigEyes,
            FrontFeetWide,
            BackFeetWide,
            ThickTail,
            ThinTail,
            BellyWide,
            ManeWolf,
            Neck
        }

        /// <summary>
        /// Each slider is paired with one phenotype field and one blend shape inside Start,
        /// SetPhenotype and SetAllBlendShapes. The pairing comes from those methods, not from the
        /// field name.
        /// </summary>
        [SerializeField] private Slider fennecSlider;
        [SerializeField] private Slider snowSlider;
        [SerializeField] private Slider cheeksSlider;
        [SerializeField] private Slider bigEyesSlider;
        [SerializeField] private Slider frontFeetWideSlider;
        [SerializeField] private Slider backFeetWideSlider;
        [SerializeField] private Slider thickTailSlider;
        [SerializeField] private Slider thinTailSlider;
        [SerializeField] private Slider bellyWideSlider;
        [SerializeField] private Slider maneWolfSlider;
        [SerializeField] private Slider neckSlider;

        /// <summary>
        /// The renderer whose blend shapes the sliders drive; SetBlendShape writes only to this
        /// one.
        /// </summary>
        [SerializeField] private SkinnedMeshRenderer customizationSMR;
        
        private void Start()
        {
            var phenotype = GameData.Instance.customiztionData.phenotype;
            SetPhenotype(phenotype);
            SetAllBlendShapes(phenotype);
            // The cast truncates the slider's float, so 37.8 is stored and applied as 37. The
            // field and shape pairs here match SetAllBlendShapes and SetPhenotype, so a value
            // edited here comes back on the same slider and shape next time; change all three
            // together.
            fennecSlider.onValueChanged.AddListener((val) => 
            {
                phenotype.bigEyes = (int) val;
                SetBlendShape(BlendShapes.Fennec, phenotype.bigEyes);
            });
            snowSlider.onValueChanged.AddListener((val) =>
            {
                phenotype.frontFeetWide = (int)val;
                SetBlendShape(BlendShapes.BellyWide, phenotype.frontFeetWide);
            });
            cheeksSlider.onValueChanged.AddListener((val) =>
            {
                phenotype.backFeetWide = (int)val;
                SetBlendShape(BlendShapes.Snow, phenotype.backFeetWide);
            });
            bigEyesSlider.onValueChanged.AddListener((val) =>
            {
                phenotype.thickTail = (int)val;
                SetBlendShape(BlendShapes.Cheeks, phenotype.thickTail);
            });
            frontFeetWideSlider.onValueChanged.AddListener((val) =>
            {
                phenotype.thinTail = (int)val;
                SetBlendShape(BlendShapes.BigEyes, phenotype.thinTail);
            });
            backFeetWideSlider.onValueChanged.AddListener((val) =>
            {
                phenotype.bellyWide = (int)val;
                SetBlendShape(BlendShapes.FrontFeetWide, phenotype.bellyWide);
            });
            thickTailSlider.onValueChanged.AddListener((val) =>
            {
                phenotype.fennec = (int)val;
                SetBlendShape(BlendShapes.BackFeetWide, phenotype.fennec);
            });
            thinTailSlider.onValueChanged.AddListener((val) =>
            {
                phenotype.snow = (int)val;
                SetBlendShape(BlendShapes.ThickTail, phenotype.snow);
            });
            bellyWideSlider.onValueChanged.AddListener((val) =>
            {
                phenotype.cheeks = (int)val;
                SetBlendShape(BlendShapes.ThinTail, phenotype.cheeks);
            });
            maneWolfSlider.onValueChanged.AddListener((val) =>
            {
                phenotype.maneWolf = (int)val;
                SetBlendShape(BlendShapes.ManeWolf, phenotype.maneWolf);
            });
            neckSlider.onValueChanged.AddListener((val) =>
            {
                phenotype.neck = (int)val;
                SetBlendShape(BlendShapes.Neck, phenotype.neck);
            });
        }

        /// <summary>
        /// Applies all eleven stored values to the mesh with the same field-to-shape pairing the
        /// slider listeners use, which PlayerCustomization repeats for the in-game model.
        /// </summary>
        private void SetAllBlendShapes(CustomizationData.Phenotype phenotype)
        {
            SetBlendShape(BlendShapes.Snow, phenotype.backFeetWide);
            SetBlendShape(BlendShapes.Fennec, phenotype.bigEyes);
            SetBlendShape(BlendShapes.BellyWide, phenotype.frontFeetWide);
            SetBlendShape(BlendShapes.Cheeks, phenotype.thickTail);
            SetBlendShape(BlendShapes.BigEyes, phenotype.thinTail);
            SetBlendShape(BlendShapes.ThickTail, phenotype.snow);
            SetBlendShape(BlendShapes.BackFeetWide, phenotype.fennec);
            SetBlendShape(BlendShapes.ThinTail, phenotype.cheeks);
            SetBlendShape(BlendShapes.FrontFeetWide, phenotype.bellyWide);
            SetBlendShape(BlendShapes.ManeWolf, phenotype.maneWolf);
            SetBlendShape(BlendShapes.Neck, phenotype.neck);
        }

        /// <summary>
        /// Casts the enum to its ordinal and sets that blend shape's weight to the integer value;
        /// for example, BlendShapes.Cheeks gives index 2.
        /// </summary>
        private void SetBlendShape(BlendShapes blendShape, int value)
        {
            customizationSMR.SetBlendShapeWeight((int)blendShape, value);
        }

        /// <summary>
        /// Sets the slider positions from the stored phenotype. Because Start calls this before
        /// adding listeners, these assignments neither write back into the data nor touch the mesh.
        /// </summary>
        private void SetPhenotype(CustomizationData.Phenotype phenotype)
        {
            fennecSlider.value = phenotype.bigEyes;
            snowSlider.value = phenotype.frontFeetWide;
            cheeksSlider.value = phenotype.backFeetWide;
            bigEyesSlider.value = phenotype.thickTail;
            frontFeetWideSlider.value = phenotype.thinTail;
            backFeetWideSlider.value = phenotype.bellyWide;
            thickTailSlider.value = phenotype.fennec;
            thinTailSlider.value = phenotype.snow;
            bellyWideSlider.value = phenotype.cheeks;
            maneWolfSlider.value = phenotype.maneWolf;
            neckSlider.value = phenotype.neck;
        }
    }
}
