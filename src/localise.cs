/*
 * Chooses the arrays that UI text reads by index. Start fills entries 19 and 20 of English with
 * help texts and points language and units_names at the English arrays. It switches both to the
 * Russian arrays, with their own entries 19 and 20 filled, when the system language is Russian.
 * Each array needs at least 21 entries set in the inspector, or these writes throw.
 */
using UnityEngine;
using System;

public class localise : MonoBehaviour {

    public string[] language;
    public string[] units_names;

    public string[] Russian;
    public string[] Russian_units;

    public string[] English;
    public string[] English_units;

	// Use this for initialization
	void Start () {
        English[19] = "In order for create a unit" + Environment.NewLine + "1. Select it from the list by clicking on it." + Environment.NewLine + "2. Click on the desired anchor, will preview the unit." + Environment.NewLine + "3. Click to create";
        English[20] = "To remove the block." + Environment.NewLine + "1. Go to erasing mode by pressing the Erasing button" + Environment.NewLine + "2. Click the unit you selected, unit painted in red color." + Environment.NewLine + "3. Click Erase";

        // Arrays are reference types, so language and English become the same array rather than a
        // copy.
        language = English;
        units_names = English_units;

        // Any other system language keeps the English arrays.
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            Russian[19] = "Для того чтобы создать блок." + Environment.NewLine + "1. Выберете его из списка нажав на него." + Environment.NewLine + "2. Нажмите на нужный вам якорь, появится силуэт блока." + Environment.NewLine + "3. Нажмите кнопку создать";
            Russian[20] = "Для того чтобы удалить блок." + Environment.NewLine + "1. Перейдите в режим удаления, нажав на кнопку Удаление" + Environment.NewLine + "2. Нажмите на нужный вам блок, блок окрасится в красный цвет." + Environment.NewLine + "3. Нажмите кнопку Убрать";

            language = Russian;
            units_names = Russian_units;
        }
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
