/*
 * Ends a run when a pin enters this trigger: it stops pin production, plays a failure sound,
 * shakes the camera and, after one second, either reverses the hammer when a life was found or
 * raises the game-over event. The trigger also hides objects on certain layers that touch or leave
 * it. The canProduce flag, cleared at the start of GO, makes both trigger handlers ignore every
 * later contact.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class End : MonoBehaviour
{
    public GameObject cameraOb;
    /// <summary>
    /// Each frame stops here, and the one-second wait is measured in scaled time, so timeScale is
    /// set to 1 first.
    /// </summary>
    IEnumerator GO()
    {
        Time.timeScale = 1f;
        PinManager.Instance.canProduce = false;
        LeanTween.pause(Hammer.Instance.gameObject.transform.parent.gameObject);
        if (GameModeManager.GetGameMode() == GameMode.CLASSIC)
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.charFail);

        }
        else if (GameModeManager.GetGameMode() == GameMode.BOTTLE)
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.glassBreak);

        }
        else if (GameModeManager.GetGameMode() == GameMode.BULB)
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.glassBreak);

        }
        // In VANISH mode the pins are made fixed before the shake.
        if (GameModeManager.GetFinalMode() == FinalGameMode.VANISH)
            PinManager.Instance.SetAllFixed();
        StartCoroutine(Actions.DoShake(cameraOb, 0.2f, 0.2f, 1));
        PinManager.Instance.isToMove = false;
        yield return new WaitForSeconds(1f);
        if (PinManager.Instance.lifeFound)
            StartCoroutine(Hammer.Instance.Reverse(2.5f, .5f));
        else
            Manager.GameOverEvent();

        yield return null;
    }
    void OnTriggerEnter(Collider col)
    {
        if (!PinManager.Instance.canProduce)
            return;

        if (col.gameObject.layer == LayerMask.NameToLayer("Pin"))
        {

            // In TIME mode a pin reaching the trigger does not end the run. In COLOR mode it ends
            // the run only when the pin's name matches colorPin as text.
            if (GameModeManager.GetFinalMode() != FinalGameMode.TIME && GameModeManager.GetFinalMode() != FinalGameMode.COLOR)
            {
                col.gameObject.SetActive(false);
                StartCoroutine(GO());
            }

            if (GameModeManager.GetFinalMode() == FinalGameMode.COLOR && col.gameObject.name == PinManager.Instance.colorPin.ToString())
            {
                col.gameObject.SetActive(false);
                StartCoroutine(GO());
            }

        }

        if (col.gameObject.layer == LayerMask.NameToLayer("Disable"))
        {
            col.gameObject.SetActive(false);
            if (col.gameObject.layer == LayerMask.NameToLayer("Life"))
            {

                PinManager.Instance.noLife = false;
            }

        }
    }
    void OnTriggerExit(Collider col)
    {
        if (!PinManager.Instance.canProduce)
            return;

        // Spikes, stars, lives and powerups are hidden once they leave the trigger, and a leaving
        // life also clears noLife.
        if (col.gameObject.layer == LayerMask.NameToLayer("Spikes") || col.gameObject.layer == LayerMask.NameToLayer("Star") || col.gameObject.layer == LayerMask.NameToLayer("Life") || col.gameObject.layer == LayerMask.NameToLayer("Powerup"))
        {
            col.gameObject.SetActive(false);
            if (col.gameObject.layer == LayerMask.NameToLayer("Life"))
            {

                PinManager.Instance.noLife = false;
            }

        }
    }

}
