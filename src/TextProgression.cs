using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//This script handles the instructions and pops up the messages in the correct sequence
public class TextProgression : MonoBehaviour
{
    public GameObject Text1;
    public GameObject Text2;
    public GameObject Text3;
    public GameObject Text4;
    public GameObject Text5;
    public GameObject Text6;

    public GameObject TextTitle;
    public GameObject TextInstructions;

    // Start is called before the first frame update
    //Start both sequences running right away
    void Start()
    {
        // Both sequences run side by side: the instructions show from 0 to 8 s, Text1 from 15 s
        // and the title from 16 s.
        StartCoroutine("Progression");
        StartCoroutine("Progression2");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Progression() //Runs alongside Progression2 to get the timing/order correct
    {
        yield return new WaitForSeconds(15);
        Text1.SetActive(true);
        yield return new WaitForSeconds(5);
        Text1.SetActive(false);
        // Each one-second gap leaves the screen empty between messages, so two are never shown
        // together.
        yield return new WaitForSeconds(1);

        Text2.SetActive(true);
        yield return new WaitForSeconds(7);
        Text2.SetActive(false);
        yield return new WaitForSeconds(1);

        Text3.SetActive(true);
        yield return new WaitForSeconds(7);
        Text3.SetActive(false);
        yield return new WaitForSeconds(1);

        Text4.SetActive(true);
        yield return new WaitForSeconds(7);
        Text4.SetActive(false);
        yield return new WaitForSeconds(1);

        Text5.SetActive(true);
        yield return new WaitForSeconds(7);
        Text5.SetActive(false);
        yield return new WaitForSeconds(1);

        Text6.SetActive(true);
        yield return new WaitForSeconds(7);
        Text6.SetActive(false);
    }

    IEnumerator Progression2()
    {
        TextInstructions.SetActive(true);
        yield return new WaitForSeconds(8);
        TextInstructions.SetActive(false);
        yield return new WaitForSeconds(8);
        // The title is never hidden, so it stays on screen under the later messages.
        TextTitle.SetActive(true);
    }
}
