/*
 * Shows a line of text in a speech panel one character at a time, playing a recorded clip for each
 * digit or letter as it appears. Start looks up the display text, the panel and five other UI
 * objects by scene name and hides them. Speak then runs Render as a coroutine, which reveals the
 * string over later frames. Render and PlayPhoneme map a character to a clip the same way,
 * matching letters in either case and showing any other character without a sound. PanelCloser
 * hides the panel and empties the text, and Start must run before Speak or PanelCloser because
 * both use the objects it finds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Animalese : MonoBehaviour
{
    /// <summary>
    /// Taken from this same GameObject in Start. Every clip plays through it with PlayOneShot, so a
    /// clip that is still sounding is not cut off by the next one.
    /// </summary>
    private AudioSource audioSource;
    private InputField inputField;

    private GameObject displayObj;
    private GameObject panelObj;
    private Text displayText;

    /// <summary>
    /// Found by name in Start and hidden there, together with the three buttons below and the Next
    /// button.
    /// </summary>
    private GameObject nmPlate;
    private GameObject nxtButton;
    private GameObject gdbButton;
    private GameObject convoButton;
    private GameObject jobButton;

    /// <summary>
    /// Seconds between characters. Render waits this long before each one, so a five-character line
    /// at 0.3 takes 1.5 seconds. PlayPhoneme multiplies it by the character index instead.
    /// </summary>
    public float speechDelay = 0.3f;

    /// <summary>
    /// Assigned in the Inspector. Each field plays for the character it is named after, and upper
    /// and lower case letters share one clip.
    /// </summary>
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

    /// <summary>
    /// Used by the one running Render; Speak stops an earlier Render before it starts a new one.
    /// </summary>
    private int lnth;
    /// <summary>
    /// Index of the next character in Render's loop; it is reset to zero at the start of each
    /// Render.
    /// </summary>
    private int count;

    // Start is called before the first frame update
    void Start()
    {
        // GameObject.Find only returns active objects, so each named object must be active in the
        // scene when Start runs. If one is not found, its field stays null and the GetComponent or
        // SetActive call that follows throws.
        audioSource = GetComponent<AudioSource>();
        inputField = GetComponent<InputField>();

        displayObj = GameObject.Find("Display Text");
        displayText = displayObj.GetComponent<Text>();

        panelObj = GameObject.Find("Speech Panel");
        // Stays hidden until Render turns it on.
        panelObj.SetActive(false);

        nxtButton = GameObject.Find("Next");
        nmPlate = GameObject.Find("Name Plate");
        gdbButton = GameObject.Find("Goodbye");
        convoButton = GameObject.Find("Conversation");
        jobButton = GameObject.Find("Job Request");

        nxtButton.SetActive(false);
        nmPlate.SetActive(false);
        gdbButton.SetActive(false);
        convoButton.SetActive(false);
        jobButton.SetActive(false);
    }

    /// <summary>
    /// Returns at once; the text builds up over later frames. Callers that need to know when it
    /// ends get no signal from here. A line still being shown stops where it is.
    /// </summary>
    public void Speak(string speechString)
    {
        // Stops every coroutine on this component, the earlier Render and any PlayPhoneme calls
        // alike, so a new line does not interleave with an old one.
        StopAllCoroutines();
        // StartCoroutine runs Render up to its first yield right away, so the text is cleared and
        // the panel is shown before Speak returns.
        StartCoroutine(Render(speechString));
    }

    public IEnumerator Render(string speechString)
    {
        // Cleared first, because each step of the loop appends one character to whatever is
        // already on screen.
        displayText.text = null;

        panelObj.SetActive(true);
        // A null string throws here after the panel is already visible. An empty string skips the
        // loop and leaves the panel open with no text.
        char[] spchArray = speechString.ToCharArray();
        lnth = spchArray.Length;

        count = 0;

        while (count < lnth)
        {
            char charCurrent = spchArray[count];
            string charPh = charCurrent.ToString();
            // The wait comes before the sound, so even the first character appears only after
            // speechDelay.
            yield return new WaitForSeconds(speechDelay);

            // Digits and letters in either case choose a clip. Spaces, punctuation and every other
            // character fall through all branches and play nothing, but they are still shown
            // below.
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

            // Characters are appended exactly as given, so the case and punctuation on screen
            // match the input.
            displayText.text = displayText.text + charPh;
            count++;
        }
    }

    /// <summary>
    /// Does not stop a running Render, which keeps appending characters to the now hidden text
    /// until its loop ends.
    /// </summary>
    public void PanelCloser()
    {
        panelObj.SetActive(false);
        displayText.text = null;
    }

    /// <summary>
    /// Each call waits charNo × speechDelay from when it starts; starting one per index at the same
    /// moment spaces them evenly, e.g. index 4 at 0.3 sounds after 1.2 seconds. addText false
    /// plays the sound without adding the character.
    /// </summary>
    private IEnumerator PlayPhoneme(string charPh, int charNo, bool addText)
    {
        yield return new WaitForSeconds(charNo * speechDelay);

        // Uses the same mapping as Render: digits and letters in either case choose a clip, and
        // any other character is silent.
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

        // Each call appends on its own when its delay ends, so the order on screen follows the
        // delays rather than the order in which the calls were started.
        if (addText == true) displayText.text = displayText.text + charPh;
    }

}
