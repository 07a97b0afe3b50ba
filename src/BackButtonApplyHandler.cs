/*
 * Registers with GameData's back-button tracking while enabled and unregisters on disable or
 * destroy; a back press clicks the attached Button, if any.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackButtonApplyHandler : MonoBehaviour {
    void OnEnable() {
        GameData.Instance.AddBackButton(this);
    }
    void OnDisable() {
        GameData.Instance.RemoveBackButton(this);
    }
    void OnDestroy() {
        GameData.Instance.RemoveBackButton(this);
    }

    public void PressBackHandler() {
        if (GetComponent<Button>() != null) GetComponent<Button>().onClick.Invoke();
    }
}
