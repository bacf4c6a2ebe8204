/*
 * Counts a given number of seconds down on a TextMeshPro label each frame and, once it runs out,
 * sends "OnRefreshData" to the receiver passed to Init a single time.
 */
using UnityEngine;
using TMPro;

public class Timer : MonoBehaviour
{
    private double timeLeft;
    private GameObject messageReceiver;
    private TextMeshPro text;
    private bool messageSent = false;

    void Start()
    {
        text = GetComponent<TextMeshPro>();
        text.text = "00:00:00";
    }

    void Update()
    {
        if (timeLeft > 0) {
            timeLeft -= Time.deltaTime;
            text.text = OtherExtension.ToTimeString((int)timeLeft);
        }
        else if (!messageSent) {
            // Sending waits while a KTUIMostTopWindow exists; the check repeats every frame until
            // none is found, and messageSent then blocks later sends.
            var window = FindObjectOfType<KTUIMostTopWindow>();
            if (window == null) {
                messageReceiver.SendMessage("OnRefreshData");
                messageSent = true;
            }
        }
    }

    public void Init(double timeLeft, GameObject messageReceiver) {
        this.timeLeft = timeLeft;
        this.messageReceiver = messageReceiver;
    }
}
