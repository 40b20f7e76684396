using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the local date and time into the "Date" and "Time" texts every frame.
/// </summary>
public class Clock : MonoBehaviour
{
    private GameObject dateObj;
    private Text dateText;

    private GameObject timeObj;
    private Text timeText;

    // Start is called before the first frame update
    void Start()
    {
        dateObj = GameObject.Find("Date");
        dateText = dateObj.GetComponent<Text>();

        timeObj = GameObject.Find("Time");
        timeText = timeObj.GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        System.DateTime date = System.DateTime.Now;

        // Only the minutes are zero-padded, so 5 March 2024 shows as 5/3/2024 and 9:05 as 9:05.
        dateText.text = date.Day + "/" + date.Month + "/" + date.Year;
        timeText.text = date.Hour + ":" + date.Minute.ToString("00");
    }
}
