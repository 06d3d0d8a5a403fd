using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScrollPositionCorrigator : MonoBehaviour {

    void OnEnable () {

        // Runs on every enable, so the page is corrected each time the picker opens.
        StartCoroutine(SkipFrameCorrigate());
    }

    private IEnumerator SkipFrameCorrigate()
    {
        // Need to wait to make sure content has already been filled
        yield return new WaitForEndOfFrame();

        CharacterManager.Instance.CorrigatePage();
    }
	
}
