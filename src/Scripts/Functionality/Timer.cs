/*
 * Counts down duration while start is set, firing onLoopEnd each time the countdown repeats and
 * onTimerEnd once the loops run out. Several named timers can share one object, and GetTimer picks
 * one by name.
 */
using UnityEngine;
using UnityEngine.Events;

public class Timer : MonoBehaviour
{
    [Tooltip("Unique name to identify different timers in the same gameobject.")]
    public string timerName = "Timer";

    [Tooltip("Tick to start immediately.")]
    public bool start;

    [Tooltip("Duration of each loop")]
    [SerializeField]
    private float duration = 1f;

    [Tooltip("The method to run after each loop ends.")]
    [SerializeField]
    UnityEvent onLoopEnd = new UnityEvent();

    [Tooltip("The method to run after all loops end and timer stops.")]
    [SerializeField] 
    UnityEvent onTimerEnd = new UnityEvent();

    [Tooltip("The amount of loops to run before stopping. Negative values give infinite loops.")]
    public int loopAmount;
    int loop;

    float countDown;

    void Start()
    {
        countDown = duration;
        loop = loopAmount;
    }

    void Update()
    {
        if (start)
        {
            CountDown();
        }
    }

    void CountDown() {
        countDown -= Time.deltaTime;
        if (countDown <= 0f) {
            // loopAmount counts the extra repeats after the first run. With 2, the countdown runs
            // three times, firing onLoopEnd twice and then onTimerEnd. A negative value never
            // reaches zero, so the timer repeats forever.
            if (loop != 0) {
                countDown = duration;
                loop--;
                onLoopEnd?.Invoke();
            }
            else {
                start = false;
                onTimerEnd?.Invoke();
            }
        }
    }

    /// <summary>
    /// Restarts from the full duration and loop count, even if the timer is already running.
    /// </summary>
    public void StartTimer() {
        countDown = duration;
        loop = loopAmount;
        start = true;
    }

    public void StopTimer() {
        start = false;
    }

    /// <summary>
    /// Falls back to this timer when no component has the given name.
    /// </summary>
    public Timer GetTimer(string name) {
        if(timerName == name)
        {
            return this;
        }
        var list = GetComponents<Timer>();
        foreach(Timer i in list)
        {
            if(i.timerName == name)
            {
                return i;
            }
        }
        return this;
    }

    public bool IsRunning() {
        return start;
    }

    public float Duration => duration;

    public float TimeLeft => countDown;
}
