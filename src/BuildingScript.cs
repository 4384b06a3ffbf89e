/*
 * Provides a destructible obstacle whose Hp threshold is shown on a text label; an AIScript breaks
 * it only when its hp is higher. Broken activates the fragments object and destroys this one, and
 * ChangeTextColorRed flashes the label red for 0.25 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingScript : MonoBehaviour
{
    public Text text;
    public int Hp;
    public GameObject fragments;

    private void Start()
    {
        // The label is written once, so later changes to Hp do not show.
        text.text = Hp.ToString();
    }

    private void Update()
    {
        
    }
    
    public void Broken()
    {
        fragments.SetActive(true);
        Destroy(gameObject);
    }

    Coroutine textRedCoroutine;
    public void ChangeTextColorRed()
    {
        // Stopping the previous flash restarts the 0.25 s timer, so an earlier flash cannot turn
        // the text white too soon.
        if (textRedCoroutine != null)
        {
            StopCoroutine(textRedCoroutine);
        }
        textRedCoroutine = StartCoroutine(TextRed());
    }

    IEnumerator TextRed()
    {
        text.color = Color.red;
        yield return new WaitForSeconds(0.25f);
        text.color = Color.white;
        textRedCoroutine = null;
    }
}
