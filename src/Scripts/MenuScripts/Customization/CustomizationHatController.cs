/*
 * Hat version of the dress panel, backed by data.magic and data.magicCurrentIndex: an item shows
 * on a dedicated transform with a copy of its material, buying spends its price from moneyData,
 * and only bought items become the saved current choice.
 */
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    public class CustomizationHatController : CustomizationDressController
    {
        [SerializeField] private Transform magicTransform;
        [SerializeField] private SkinnedMeshRenderer magicRenderer;

        protected override void Start()
        {
            base.Start();
            // Hides the hat after base.Start, so even an item shown by SetInitialDress stays
            // hidden until the next ChangeDress.
            magicTransform.gameObject.SetActive(false);
        }

        protected override bool IsBought(int hatNum)
        {
            return data.magic[hatNum].bought;
        }

        protected override void InstantiateDress(int hatNum)
        {
            magicTransform.gameObject.SetActive(false);
            if (data.magic[hatNum] != null && data.magic[hatNum].material != null)
            {
                magicTransform.gameObject.SetActive(true);
                if (magicRenderer != null)
                    magicRenderer.material = new Material(data.magic[hatNum].material);

            }
        }

        protected override void SetInitialDress()
        {
            currentIndexDress = ChangeDress(data.magicCurrentIndex);
        }

        protected override void BuyDress()
        {
            if (CheckIfPlayerHasMoneyForBuying())
            {
                moneyData.Money -= GetDressPrice();
                data.magic[currentIndexDress].bought = true;
                buyDressButton.gameObject.SetActive(false);
                // Running ChangeDress again after marking the item bought lets SetDressAsCurrent
                // record this index as magicCurrentIndex before saving.
                ChangeDress(currentIndexDress);
                saveData.Save();

                Bought?.Invoke();
            }
        }

        protected override bool CheckIfPlayerHasMoneyForBuying()
        {
            return moneyData.Money >= GetDressPrice();
        }

        protected override int GetDressPrice()
        {
            return data.magic[currentIndexDress].price;
        }

        protected override void SetDressAsCurrent(int dressNumber, bool dressBought)
        {
            if (dressBought)
                data.magicCurrentIndex = dressNumber;
        }

        protected override int GetDressArrayLength()
        {
            return data.magic.Length;
        }

    }
}
