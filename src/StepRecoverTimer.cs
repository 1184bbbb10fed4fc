/*
 * A countdown timer whose last-woken instance is reachable statically through
 * sharedStepRecoverTimer.
 */
using UnityEngine;

public class StepRecoverTimer :TTPCountDownTimer {

    private static StepRecoverTimer mInstance;
    void Awake()
    {
        mInstance = this;
    }

    public static StepRecoverTimer sharedStepRecoverTimer()
    {
        return mInstance;
    }
}
