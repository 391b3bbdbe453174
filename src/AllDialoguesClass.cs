/*
 * Holds every dialogue box's data in one asset loaded from Resources, keyed by generated unique
 * IDs and tagged with the scene each belongs to. LoadDialogues returns the entry for an ID, clones
 * it under a new ID when it was made in another scene, or creates a new entry when none matches.
 * SetLanguage maps a language name to an index in OtherLanguages, falling back to Portuguese with
 * index -1.
 */
using System.Collections.Generic;
using UnityEngine;

using DialogueExtension;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "Data", menuName = "Inventory/List", order = 1)]
public class AllDialoguesClass : ScriptableObject
{
    private static AllDialoguesClass _Instance;
    /// <summary>
    /// One dialogue box's saved data: its ID, owning scene, object name and dialogue content.
    /// </summary>
    [System.Serializable]
    public class DialogueBoxInfo
    {
        [ReadOnly]
        public string ObjectName;
        [ReadOnly]
        public string UniqueId;
        public string Scene;
        public DialogueBox.Dialogue Dialogue;
        /// <summary>
        /// Gives the entry a fresh ID and an empty dialogue in the active scene; ObjectName stays
        /// unset until Update is called.
        /// </summary>
        public DialogueBoxInfo(bool generateUniqueID)
        {
            Debug.Log("HERE");
            UniqueId = GetUniqueID();
            Scene = SceneManager.GetActiveScene().name;
            Dialogue = new DialogueBox.Dialogue();

        }

        /// <summary>
        /// Copies the dialogue through CloneUtility.Clone but takes a new ID and the active scene,
        /// so the copy and the original remain separate entries.
        /// </summary>
        public DialogueBoxInfo(DialogueBoxInfo toCopy)
        {
            UniqueId = GetUniqueID();
            Dialogue = (DialogueBox.Dialogue)CloneUtility.Clone(toCopy.Dialogue);
            Scene = SceneManager.GetActiveScene().name;
        }
        /// <summary>
        /// Refreshes the scene and object name from the given box.
        /// </summary>
        public void Update(DialogueBox _object)
        {
            Scene = SceneManager.GetActiveScene().name;
            ObjectName = _object.gameObject.name;
        }

    }
    public static AllDialoguesClass instance
    {
        get
        {
            // Loads the "AllDialogues" asset on first use and applies DefaultLanguage; when the
            // asset is missing the getter returns null and tries again on the next call.
            if (_Instance == null)
            {
                Debug.Log("Carregando dialogos...");
                Object toLoad = Resources.Load("AllDialogues");
                if (toLoad != null)
                {
                    _Instance = (AllDialoguesClass)toLoad;
                    _Instance.SetLanguage(_Instance.DefaultLanguage);
                }
                else
                {
                }
            }

            return _Instance;
        }
        set
        {
            _Instance = value;
        }
    }
    public DialogueBoxInfo[] DialogueBoxesInfos;
    public string[] OtherLanguages;
    [ReadOnlyInPlayMode]
    public string CurrentLanguage;
    public string DefaultLanguage = "Portuguese";
    /// <summary>
    /// -1 stands for the default language; 0 or more indexes OtherLanguages.
    /// </summary>
    public static int currentLangIndex = -1;
    [System.Serializable]
    public class Language
    {
        public string Name;
        public DialogueBoxInfo[] DialogueBoxesInfos;
    }
    public DialogueBoxInfo LoadDialogues(string _uniqueID)
    {
        if (DialogueBoxesInfos == null) DialogueBoxesInfos = new DialogueBoxInfo[0];
        // An empty ID skips the search, so it always falls through to creating a new entry.
        for (int i = 0; _uniqueID != string.Empty && i < DialogueBoxesInfos.Length; i++)
        {
            if (DialogueBoxesInfos[i].UniqueId == _uniqueID)//Verificando mesmo ID/
            {
                // Same ID from another scene: the stored entry stays in place and a clone with a
                // new ID is appended and returned.
                if (SceneManager.GetActiveScene().name != DialogueBoxesInfos[i].Scene)//Verificando se é de outra cena
                {
                    Debug.Log("Foi identificado que este dialogo é de outra cena, Clonou para a nova cena. ");
                    DialogueBoxInfo copy = new DialogueBoxInfo(DialogueBoxesInfos[i]);
                    ArrayUtility.Add(ref DialogueBoxesInfos, copy);
                    return copy;
                }
                else
                {
                    return DialogueBoxesInfos[i];
                }
            }

        }
        //Não encontrou, cria um novo
        DialogueBoxInfo toCreate = new DialogueBoxInfo(true);
        ArrayUtility.Add(ref DialogueBoxesInfos, toCreate);
        return toCreate;
    }
    public void SetLanguage(string Name)
    {
        // Example: with OtherLanguages {"English"}, the name "English" gives index 0; any other
        // name, including DefaultLanguage when it is not in the list, gives "Portuguese" and -1.
        for (int i = 0; i < OtherLanguages.Length; i++)
        {
            if (OtherLanguages[i] == Name)
            {
                currentLangIndex = i;
                CurrentLanguage = Name;
                return;
            }
        }
        Debug.Log("her e ");
        CurrentLanguage = "Portuguese";
        currentLangIndex = -1;
    }
    static System.Random _rnd = new System.Random();

    /// <summary>
    /// Joins three hexadecimal parts, each led by a dash: whole seconds since a fixed UTC reference
    /// time, Time.time in microseconds, and a random number below 1,000,000,000. For Time.time 1.5
    /// the middle part is 1500000, written as 16E360.
    /// </summary>
    public static string GetUniqueID()
    {
        // Get the number of seconds since 1 January 1970
        System.DateTime _epoch = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double _secondsSince = (System.DateTime.UtcNow - _epoch).TotalSeconds;
        string toret = "-" + string.Format("{0:X}", System.Convert.ToInt32(_secondsSince)) + "-" + string.Format("{0:X}", System.Convert.ToInt64(Time.time * 1000000)) + "-" + string.Format("{0:X}", _rnd.Next(1000000000));
        Debug.Log("Generated Unique ID: " + toret);
        return toret;
    }


}
