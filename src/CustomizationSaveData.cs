/*
 * Holds a serializable snapshot of the customization state and moves it between that snapshot and
 * the live CustomizationData in GameData. Save copies the live flags, the per-item bought flags,
 * the selected skin and magic indexes, and a new Phenotype built from the live one into private
 * fields. Load writes them back. LoadDefault sets up a fresh profile in which only the first skin
 * and the first magic item are owned. The tusk fields correspond to the live magic array and
 * index.
 */
using System;
using VallaTra.Menu.Customization;
using VallaTra.Utils;

namespace VallaTra.Data
{
    [Serializable]
    public class CustomizationSaveData : ISavable
    {
        private bool firstLaunch;
        private bool showTutorial;
        private bool[] boughtTusks;
        private bool[] boughtSkins;
        private CustomizationData.Phenotype phenotype;
        private int tuskCurrentIndex;
        private int skinCurrentIndex;
        
        /// <summary>
        /// Reads the singleton on every access, so GameData.Instance must exist before Load,
        /// LoadDefault or Save runs.
        /// </summary>
        public CustomizationData Data
        {
            get { return GameData.Instance.customiztionData; }
        }

        public void Load()
        {
            Data.firstLaunch = firstLaunch;
            Data.showTutorial = showTutorial;
            
            LoadArray(ref boughtTusks, Data.magic);
            LoadArray(ref boughtSkins, Data.skins);

            LoadCustomizationIndexes(skinCurrentIndex, tuskCurrentIndex);
            
            LoadPhenotype(phenotype);
        }

        public void LoadDefault()
        {
            Data.firstLaunch = true;
            Data.showTutorial = true;

            firstLaunch = true;
            showTutorial = true;
            
            // Only index 0 starts owned; LoadArray then marks every item at index 1 and above as
            // not bought.
            boughtTusks = new bool[Data.magic.Length];
            boughtTusks[0] = true;
            LoadArray(ref boughtTusks, Data.magic);
            
            boughtSkins = new bool[Data.skins.Length];
            boughtSkins[0] = true;
            LoadArray(ref boughtSkins, Data.skins);

            LoadPhenotype(new CustomizationData.Phenotype{backFeetWide = 0, frontFeetWide = 0,
                bigEyes = 0, thickTail = 0, thinTail = 0, snow = 0, fennec = 0, cheeks = 0, 
                bellyWide = 0, maneWolf = 0, neck= 0});
            
            LoadCustomizationIndexes(0, 0);
        }

        public void Save()
        {
            firstLaunch = Data.firstLaunch;
            showTutorial = Data.showTutorial;
            
            SaveArray(ref boughtTusks, Data.magic);
            SaveArray(ref boughtSkins, Data.skins);

            SaveCustomizationIndexes(Data.skinCurrentIndex, Data.magicCurrentIndex);
            
            SavePhenotype(Data.phenotype);
        }

        private void SaveCustomizationIndexes(int skin, int tusk)
        {
            skinCurrentIndex = skin;
            tuskCurrentIndex = tusk;
        }
        
        private void SaveArray(ref bool[] saveArray, CustomizationItem[] arrayToBeSaved)
        {
            saveArray = new bool[arrayToBeSaved.Length];

            for (int i = 0; i < arrayToBeSaved.Length; i++)
            {
                saveArray[i] = arrayToBeSaved[i].bought;
            }
        }

        private void SavePhenotype(CustomizationData.Phenotype phenotypeData)
        {
            // Builds a new Phenotype from the live one, so the stored snapshot is a separate
            // instance.
            phenotype = new CustomizationData.Phenotype(phenotypeData);
        }

        private void LoadCustomizationIndexes(int skinCurrentIndex, int tuskCurrentIndex)
        {
             Data.skinCurrentIndex = skinCurrentIndex;
             Data.magicCurrentIndex = tuskCurrentIndex;
        }
        
        private void LoadArray(ref bool[] loadedArray, CustomizationItem[] arrayToLoadInfoInto)
        {
            for (int i = 0; i < arrayToLoadInfoInto.Length; i++)
            {
                // A saved array shorter than the item list leaves the extra items unbought: with 3
                // saved flags and 5 items, items 3 and 4 become false.
                arrayToLoadInfoInto[i].bought = i < loadedArray.Length && loadedArray[i];
            }
        }

        private void LoadPhenotype(CustomizationData.Phenotype phenotype)
        {
            // Copies the values into the live phenotype through SetValues instead of assigning a
            // new one.
            Data.phenotype.SetValues(phenotype);
        }
    }
}
