/*
 * Runs one villager's conversation through shared speech-panel UI objects found by name in Start.
 * The player calls SentenceStructerer, which picks an opening line from the emotion and the
 * metOnce and seenToday flags, then hangs the next step on the Next button. Each step removes its
 * own listener and adds the following one, so a single button walks the chain Meet, BaseDialogue,
 * then ChitChat, Work or Farewell, and finally CloseDialogue. Multi-part lines run as coroutines
 * one second apart, and CloseDialogue hands control back through PlayerController.StopTalking.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

//NPCs do a number of things
//They know who you are or aren't
//They have different things to say each day
//They might have a quest on offer
//They have different emotions
//That might change how they speak to you
//And they each have a special way of talking

public class NPC_Base : MonoBehaviour
{
    public string villagerName;

    public enum Emotion { Normal, Happy, Angry, Sad }
    public Emotion currentEmotion;

    public string catchphrase;

    /// <summary>
    /// Set the first time SentenceStructerer runs for a non-angry villager; decides whether the
    /// introduction plays.
    /// </summary>
    private bool metOnce = false; 
    /// <summary>
    /// Set on the second non-angry talk, switching later greetings to the "again" line.
    /// </summary>
    private bool seenToday = false;

    private GameObject animalese;
    private AudioSource speechAudio;

    private GameObject panelObj;

    private GameObject displayObj;
    private Text displayText;

    private GameObject nameObj;
    private Text nameText;

    private GameObject nxtButton;
    private Button next;

    private GameObject gdbButton;
    private Button goodbye;

    private GameObject convoButton;
    private Button conversation;

    private GameObject jobButton;
    private Button job;

    /// <summary>
    /// Kept from SentenceStructerer so later steps can address the player and CloseDialogue can
    /// call StopTalking on them.
    /// </summary>
    private GameObject currentPlayerObj;
    private PlayerController currentPlayerScript;
    private string currentPlayerName;
    
    /// <summary>
    /// Needs active scene objects with these exact names; GameObject.Find returns null otherwise
    /// and the GetComponent call after it then throws.
    /// </summary>
    void Start()
    {

        animalese = GameObject.Find("Animalese");
        speechAudio = animalese.GetComponent<AudioSource>();

        panelObj = GameObject.Find("Speech Panel");

        displayObj = GameObject.Find("Display Text");
        displayText = displayObj.GetComponent<Text>();

        nameObj = GameObject.Find("Name Plate");
        nameText = GameObject.Find("name").GetComponent<Text>();

        nxtButton = GameObject.Find("Next");
        next = nxtButton.GetComponent<Button>(); 

        gdbButton = GameObject.Find("Goodbye");
        goodbye = gdbButton.GetComponent<Button>();

        convoButton = GameObject.Find("Conversation");
        conversation = convoButton.GetComponent<Button>();

        jobButton = GameObject.Find("Job Request");
        job = jobButton.GetComponent<Button>();

    }

    /// <summary>
    /// Entry point called once per talk; it returns the player's name it read.
    /// </summary>
    public string SentenceStructerer(GameObject player)
    {
        currentPlayerScript = player.GetComponent<PlayerController>();
        currentPlayerName = currentPlayerScript.playerName;

        Animalese a = animalese.transform.GetComponent<Animalese>();

        nameObj.SetActive(true);
        nameText.text = villagerName;

        nxtButton.SetActive(true);

        // Happy and Sad have no lines of their own, so they talk as Normal does.
        if(currentEmotion != Emotion.Angry)
        {
            // The flags are checked in order: the first talk introduces, the second greets, and
            // later ones use the short line.
            if(metOnce == false)
            {
                metOnce = true;

                a.Speak("Hi... Have we met? I'm " + villagerName + "!");
                // Meet and BaseDialogue each remove themselves when clicked, so one click advances
                // exactly one step.
                next.onClick.AddListener(Meet);

            } else if (seenToday == false){
                
                seenToday = true;

                a.Speak("Oh, " + currentPlayerName + "? Nice to see you, " + catchphrase + "!");
                next.onClick.AddListener(BaseDialogue);

            } else if (seenToday == true)
            {

                a.Speak(currentPlayerName + ", it's you again, " + catchphrase + ".");
                next.onClick.AddListener(BaseDialogue);

            }
        } else if (currentEmotion == Emotion.Angry)
        {

            // The angry voice is raised; Farewell sets the pitch to 0.9 afterwards.
            speechAudio.pitch = 1.1f;

            a.Speak("Ugh, " + currentPlayerName + "! You are not the " + catchphrase + " I want to see right now!");
            // Angry villagers skip the menu and go straight to the goodbye.
            next.onClick.AddListener(Farewell);

        } 


        return currentPlayerName;
    }

    private void Meet()
    {
        // Removed before BaseDialogue is added, so this click does not also trigger the next step.
        next.onClick.RemoveListener(Meet);
        Animalese a = animalese.transform.GetComponent<Animalese>();

        a.Speak(catchphrase + ", you say you're name is " + currentPlayerName + "? Nice to meet you!");
        next.onClick.AddListener(BaseDialogue);
    }

    private void BaseDialogue()
    {
        next.onClick.RemoveListener(BaseDialogue);
        // Next is hidden here; the three choice buttons take over until one is picked.
        nxtButton.SetActive(false);

        Animalese a = animalese.transform.GetComponent<Animalese>();

        a.Speak("So, what's up? " + catchphrase + "!");

        gdbButton.SetActive(true);
        goodbye.onClick.AddListener(Farewell);

        convoButton.SetActive(true);
        conversation.onClick.AddListener(ChitChat);

        jobButton.SetActive(true);
        job.onClick.AddListener(Work);

    }

    private void ChitChat()
    {
        // The choices are hidden so another click cannot start a second line while the coroutines
        // run.
        jobButton.SetActive(false);
        convoButton.SetActive(false);
        gdbButton.SetActive(false);

        Animalese a = animalese.transform.GetComponent<Animalese>();

        a.Speak("Sometimes...");

        StartCoroutine(SecondLine());
        
    }

    private IEnumerator SecondLine()
    {
        yield return new WaitForSeconds(1);

        Animalese speechScript = animalese.transform.GetComponent<Animalese>();

        speechScript.Speak(" I dream,");
        // Speak gets only the new fragment, while the display text is set to the fragments already
        // spoken.
        displayText.text = "Sometimes...";

        StartCoroutine(ThirdLine());

    }

    private IEnumerator ThirdLine()
    {
        yield return new WaitForSeconds(1);

        Animalese speechScript = animalese.transform.GetComponent<Animalese>();

        speechScript.Speak(" about cheese.");
        displayText.text = "Sometimes... I dream,";

        nxtButton.SetActive(true);
        // Next reappears only after the last fragment and leads to CloseDialogue.
        next.onClick.AddListener(CloseDialogue);

    }

    private void Work()
    {
        // Random.Range with ints excludes the upper bound, so ticket is 0 or 1, each equally
        // likely.
        int ticket = Random.Range(0,2);

        Animalese a = animalese.transform.GetComponent<Animalese>();
        if(ticket == 1)
            a.Speak("Oh, er, yes! I think I do have something for you to do!");
        else
            a.Speak("Um, I'm sorry but I've got no favours to ask!");
    }

    private void Farewell()
    {
        // On the angry path Farewell was added to Next; from the menu it sits on Goodbye instead,
        // and removing an absent listener does nothing.
        next.onClick.RemoveListener(Farewell);
        Animalese a = animalese.transform.GetComponent<Animalese>();

        a.Speak("That's okay.");
        speechAudio.pitch = 0.9f;

        gdbButton.SetActive(false);
        convoButton.SetActive(false);
        jobButton.SetActive(false);

        // The second sentence comes one second later, the same pattern as ChitChat's chain.
        StartCoroutine(FarewellTwo());

    }

    private IEnumerator FarewellTwo()
    {
        yield return new WaitForSeconds(1);

        Animalese speechScript = animalese.transform.GetComponent<Animalese>();

        speechScript.Speak(" See you later, " + currentPlayerName + "!");
        displayText.text = "That's okay.";

        next.onClick.AddListener(CloseDialogue);
        nxtButton.SetActive(true);
    }

    private void CloseDialogue()
    {
        Animalese a = animalese.transform.GetComponent<Animalese>();
        // The panel closes before the player regains control through StopTalking.
        a.PanelCloser();

        currentPlayerScript.StopTalking();

        next.onClick.RemoveListener(CloseDialogue);
        // The choices' listeners go too, so the next visit's BaseDialogue does not add them twice.
        goodbye.onClick.RemoveListener(Farewell);
        conversation.onClick.RemoveListener(ChitChat);
        job.onClick.RemoveListener(Work);
        nxtButton.SetActive(false);
        gdbButton.SetActive(false);
        convoButton.SetActive(false);
        jobButton.SetActive(false);
    }
}
