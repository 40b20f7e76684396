/*
 * Turns typed text into a sequence of per-character sounds and reveals each character as its sound
 * plays. Start shows the Inspector-set speechString, followed by a double quote, in the display
 * text. Each press of Return in Update copies the InputField's text into speechString and calls
 * Speak. Speak clears the display and, in one pass, starts a PlayPhoneme coroutine for every
 * character, each delayed by its index times speechDelay. Those coroutines then play the matching
 * clip, log the character and append it to the display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Saladese : MonoBehaviour
{
    /// <summary>
    /// Set in the Inspector for the first display, then replaced by the input field's text on each
    /// Return.
    /// </summary>
    public string speechString;
    private AudioSource audioSource;
    /// <summary>
    /// Taken from this same GameObject, so an InputField must sit beside this component; Update
    /// reads its text.
    /// </summary>
    private InputField inputField;

    private GameObject displayObj;
    private Text displayText;

    /// <summary>
    /// Spacing between characters: character n sounds n × speechDelay after Speak, so index 3 at
    /// 0.3 plays after 0.9 seconds.
    /// </summary>
    public float speechDelay = 0.3f;

    [Header("Phoneme Library")]
    public AudioClip zero;
    public AudioClip one;
    public AudioClip two;
    public AudioClip three;
    public AudioClip four;
    public AudioClip five;
    public AudioClip six;
    public AudioClip seven;
    public AudioClip eight;
    public AudioClip nine;
    public AudioClip a;
    public AudioClip b;
    public AudioClip c;
    public AudioClip d;
    public AudioClip e;
    public AudioClip f;
    public AudioClip g;
    public AudioClip h;
    public AudioClip i;
    public AudioClip j;
    public AudioClip k;
    public AudioClip l;
    public AudioClip m;
    public AudioClip n;
    public AudioClip o;
    public AudioClip p;
    public AudioClip q;
    public AudioClip r;
    public AudioClip s;
    public AudioClip t;
    public AudioClip u;
    public AudioClip v;
    public AudioClip w;
    public AudioClip x;
    public AudioClip y;
    public AudioClip z;

    private int lnth;
    private int count;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        inputField = GetComponent<InputField>();

        // Found by scene name; GameObject.Find only sees active objects, so a missing or inactive
        // object leaves displayObj null and the next line throws.
        displayObj = GameObject.Find("Display Text");
        displayText = displayObj.GetComponent<Text>();

        displayText.text = speechString + "\"";
    }

    private void Update()
    {
        // Uses a key name from the legacy Input Manager. It is true only on the frame the key goes
        // down, so holding Return speaks the text once.
        if (Input.GetKeyDown("return"))
        {
            speechString = inputField.text;
            Speak();
        }
    }

    private void Speak()
    {
        // Cleared so that the coroutines started below build the new line from empty.
        displayText.text = null;

        char[] spchArray = speechString.ToCharArray();
        lnth = spchArray.Length;

        count = 0;

        // The loop does not wait: every coroutine starts in this frame, and the spacing comes only
        // from their index-based delays. Coroutines from an earlier Speak are not stopped, so they
        // keep playing and appending alongside the new set.
        while (count < lnth)
        {
            char charCurrent = spchArray[count];
            string charPh = charCurrent.ToString();

            StartCoroutine(PlayPhoneme(charPh, count));
            count++;
        }
    }

    private IEnumerator PlayPhoneme(string charPh, int charNo)
    {
        // Index 0 waits zero seconds, so the first character sounds almost at once.
        yield return new WaitForSeconds(charNo * speechDelay);

        // Digits and letters in either case choose a clip. Anything else plays no sound but is
        // still logged and shown.
        if (charPh == "0") audioSource.PlayOneShot(zero);
        else if (charPh == "1") audioSource.PlayOneShot(one);
        else if (charPh == "2") audioSource.PlayOneShot(two);
        else if (charPh == "3") audioSource.PlayOneShot(three);
        else if (charPh == "4") audioSource.PlayOneShot(four);
        else if (charPh == "5") audioSource.PlayOneShot(five);
        else if (charPh == "6") audioSource.PlayOneShot(six);
        else if (charPh == "7") audioSource.PlayOneShot(seven);
        else if (charPh == "8") audioSource.PlayOneShot(eight);
        else if (charPh == "9") audioSource.PlayOneShot(nine);
        else if (charPh == "a" || charPh == "A") audioSource.PlayOneShot(a);
        else if (charPh == "b" || charPh == "B") audioSource.PlayOneShot(b);
        else if (charPh == "c" || charPh == "C") audioSource.PlayOneShot(c);
        else if (charPh == "d" || charPh == "D") audioSource.PlayOneShot(d);
        else if (charPh == "e" || charPh == "E") audioSource.PlayOneShot(e);
        else if (charPh == "f" || charPh == "F") audioSource.PlayOneShot(f);
        else if (charPh == "g" || charPh == "G") audioSource.PlayOneShot(g);
        else if (charPh == "h" || charPh == "H") audioSource.PlayOneShot(h);
        else if (charPh == "i" || charPh == "I") audioSource.PlayOneShot(i);
        else if (charPh == "j" || charPh == "J") audioSource.PlayOneShot(j);
        else if (charPh == "k" || charPh == "K") audioSource.PlayOneShot(k);
        else if (charPh == "l" || charPh == "L") audioSource.PlayOneShot(l);
        else if (charPh == "m" || charPh == "M") audioSource.PlayOneShot(m);
        else if (charPh == "n" || charPh == "N") audioSource.PlayOneShot(n);
        else if (charPh == "o" || charPh == "O") audioSource.PlayOneShot(o);
        else if (charPh == "p" || charPh == "P") audioSource.PlayOneShot(p);
        else if (charPh == "q" || charPh == "Q") audioSource.PlayOneShot(q);
        else if (charPh == "r" || charPh == "R") audioSource.PlayOneShot(r);
        else if (charPh == "s" || charPh == "S") audioSource.PlayOneShot(s);
        else if (charPh == "t" || charPh == "T") audioSource.PlayOneShot(t);
        else if (charPh == "u" || charPh == "U") audioSource.PlayOneShot(u);
        else if (charPh == "v" || charPh == "V") audioSource.PlayOneShot(v);
        else if (charPh == "w" || charPh == "W") audioSource.PlayOneShot(w);
        else if (charPh == "x" || charPh == "X") audioSource.PlayOneShot(x);
        else if (charPh == "y" || charPh == "Y") audioSource.PlayOneShot(y);
        else if (charPh == "z" || charPh == "Z") audioSource.PlayOneShot(z);

        // Writes to the Unity console once per character, after its sound has been triggered.
        print("PlayPhoneme has read char '" + charPh + "'. It is #" + charNo + " in the sequence.");
        displayText.text = displayText.text + charPh;
    }

}
