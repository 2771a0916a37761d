/*
 * On start, if "OpenedLevel" is missing, sets it from the older "OpenLevel" key, or to 0 if that
 * is missing too.
 */
using UnityEngine;

public class GetProgress : MonoBehaviour {

    int Before;
    int Now;



    void Start()
    {
        if(!PlayerPrefs.HasKey("OpenedLevel"))
        {
            
            if (!PlayerPrefs.HasKey("OpenLevel"))
                PlayerPrefs.SetInt("OpenedLevel",0);
            else
                PlayerPrefs.SetInt("OpenedLevel", PlayerPrefs.GetInt("OpenLevel"));
            // Copies the value back so both keys agree.
            Before = PlayerPrefs.GetInt("OpenedLevel");
            PlayerPrefs.SetInt("OpenLevel", Before);
        }
        
    }

    void Update()
    {
        
    }
}
