/*
 * Loads a JSON resource of localized texts on Awake and serves them by key in the current
 * language. The JSON is read as nested arrays: each top-level entry is a group, and each item
 * holds its key in the first field and its texts under "PT-BR" and "EN-US". All items are
 * flattened into one array, with a dictionary from key to array index. language is static, so one
 * setting applies to every lookup, and jumpToNextLanguage cycles it.
 */
using UnityEngine;
using System.Collections.Generic;

using SimpleJSON;


public class StringMap : MonoBehaviour {

    Dictionary<string, int> textDataDic;
    textData[] textDataList;

    public static StringMap instance;
    public enum Language { Portugues, English }
    public static Language language = Language.English;
    JSONNode jsonData;
    public string jsonFileAddress = "Textdata";
   
    /// <summary>
    /// Starts at 1 to match the English default of language.
    /// </summary>
    internal int languageIndex = 1;
    internal int numLanguages = 2;

    public static string getMissionTitle(int index) {
        return string.Empty;

    }

    void Awake() {
        instance = this;
        loadJson();

        // Counts first so the array can be sized before filling; both passes walk the same
        // nesting, so keys and indices line up.
        int jsonNodesSize = getJsonNodesSize();
        textDataList = new textData[jsonNodesSize];
        textDataDic = new Dictionary<string, int>();

        int numTexts = 0;
        // Each level's loop stops at the first missing index.
        for (int i = 0; jsonData[i] != null; i++) {
            for (int j = 0; jsonData[i][j] != null; j++) {
                // Dictionary.Add throws on a repeated key, so keys must be unique across all
                // groups.
                textDataDic.Add((string)jsonData[i][j][0], numTexts);
                textDataList[numTexts] = new textData((string)jsonData[i][j]["PT-BR"], (string)jsonData[i][j]["EN-US"]);                
                numTexts++;

            }            
        }

    }

    int getJsonNodesSize() {
        int numTexts = 0;
        for (int i = 0; jsonData[i] != null; i++) {
            for (int j = 0; jsonData[i][j] != null; j++) {
                numTexts++;
            }
        }
        return numTexts;
    }

    void loadJson() {
        string json = Resources.Load(jsonFileAddress).ToString();
        jsonData = JSON.Parse(json.Trim());
        for (int i = 0; jsonData[0][i] != null; i++) {
            
        }
        Debug.Log("loaded string map");
    }

   
    void Update() {

    }

    /// <summary>
    /// Cycles the index between 0 (Portuguese) and 1 (English) and sets language to match.
    /// </summary>
    public void jumpToNextLanguage() {
        languageIndex++;

        if (languageIndex >= numLanguages) {
            languageIndex = 0;
        }
        if (languageIndex == 0) {
            language = Language.Portugues;
        }
        else if (languageIndex == 1) {
            language = Language.English;
        }
        else { 
            
        }
    }

    /// <summary>
    /// Returns a marker string instead of throwing when there is no instance or the key is null.
    /// Unknown keys come back as "*: " plus the key so they stand out on screen, and any language
    /// other than Portuguese reads the English text.
    /// </summary>
    internal static string getText(string key) {
        
        if (instance == null) {
            return "instance null";
        }
        if (key == null) {
            return "Arg Null";
        }
        if (instance.textDataDic.ContainsKey(key)) {
            int index = instance.textDataDic[key];
            if (language == Language.English) {
                return instance.textDataList[index].english;
            }
            else if (language == Language.Portugues) {
                return instance.textDataList[index].portugues;
            }
            else {
                return instance.textDataList[index].english;
            }
        }
        else {
            return "*: " + key;
        }
    }
}


/// <summary>
/// Holds one entry's two translations, filled from the JSON in Awake.
/// </summary>
[System.Serializable]
public class textData {
    [HideInInspector]
    public int indexo;
    public string portugues;
    public string english;

    public textData(string ptbr, string enus) {
        this.portugues = ptbr;
        this.english = enus;
    }
}
