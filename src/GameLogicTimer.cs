/*
 * A countdown timer whose last-woken instance is reachable statically through
 * sharedGameLogicTimer.
 */
using UnityEngine;

public class GameLogicTimer : TTPCountDownTimer {
    private static GameLogicTimer mInstance;
    void Awake()
    {
        mInstance = this;
    }

    public static GameLogicTimer sharedGameLogicTimer()
    {
        return mInstance;
    }
}
