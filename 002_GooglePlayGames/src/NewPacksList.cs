/*
 * A coroutine requests a connection test file from the base URL. Only if the body exactly matches
 * the expected text does it request the pack names file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewPacksList : MonoBehaviour {

    string m_ConnectionText = "TestConnection.txt";
    string m_FileName = "PackDisplayNames.txt";
    string StoreURL = "https://content.example/ipadcontent/monstermadness/";

    void Start() {
    }

    void Update() {
    }

    IEnumerator GetPackList() {
        WWW TestConnection = new WWW(StoreURL + m_ConnectionText);
        yield return TestConnection;
        if(TestConnection.text == "We Connected") {
            WWW FileToLoad = new WWW(StoreURL + m_FileName);
            yield return FileToLoad;
            if(UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
            }
        }
    }
}
