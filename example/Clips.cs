/*
 * The host's animation content: clips (a length and their events) and animator controllers (the
 * state played on enable and the clip each trigger or state name plays). Unity keeps these as assets
 * made in its editor; the events are what let the game's flows run on by themselves.
 */
using UnityEngine;

public static class Clips
{
    // An event: at time t, the named method, with a float, int or string parameter if it takes one.
    public static AnimationEvent Ev(float t, string function, float f = 0f, int i = 0, string s = null)
    {
        return new AnimationEvent { time = t, functionName = function, floatParameter = f, intParameter = i, stringParameter = s };
    }

    public static AnimationClip Clip(string name, float length, params AnimationEvent[] events)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length };
        clip.events = events;
        return clip;
    }

    // states: name, clip, name, clip, ...
    public static RuntimeAnimatorController Controller(string entry, params object[] states)
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "Controller", EntryState = entry };
        for (int i = 0; i < states.Length; i += 2)
        {
            controller.States[(string)states[i]] = (AnimationClip)states[i + 1];
        }
        return controller;
    }

    public static Animator Anim(GameObject go, string entry, params object[] states)
    {
        Animator animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        animator.runtimeAnimatorController = Controller(entry, states);
        return animator;
    }

    // The player's legacy Animation: the start screen's intro, ball arrows, the shot into the door
    // and the camera's move into the room.
    public static void Player(Animation animation)
    {
        animation.AddClip(Clip("Player_MoveBallIntro_ani", 1f, Ev(0.8f, "Evt_StartScreenShakeArrowsAnimation"), Ev(1f, "TurnOnArrows")), "Player_MoveBallIntro_ani");
        animation.AddClip(Clip("Player_AfterIntroIdle_ani", 2f), "Player_AfterIntroIdle_ani");
        foreach (string name in new[] { "Player_ChangeBallLeftArrow", "Player_ChangeBallLeftFailed", "Player_ChangeBallRightArrow", "Player_ChangeBallRightFailed" })
        {
            animation.AddClip(Clip(name, 0.5f), name);
        }
        animation.AddClip(Clip("Player_ShootBallToDoor_ani", 1f, Ev(0.2f, "Evt_OpenLock"), Ev(0.8f, "DoorDestroyed", 0.3f)), "Player_ShootBallToDoor_ani");
        animation.AddClip(Clip("Player_MoveCameraToStartScreen_ani", 1f, Ev(1f, "Evt_StartScreenPlayCameraAnimationFinished")), "Player_MoveCameraToStartScreen_ani");
    }

    // The results screen: the intro waits (Speed 0) for the fresh World, then the chest opens.
    public static void Results(GameObject go)
    {
        Anim(go, "Intro",
            "Intro", Clip("Results_Intro", 0.6f, Ev(0f, "Evt_IntroFadeIn"), Ev(0.1f, "Evt_WaitForSceneLoad"), Ev(0.6f, "Evt_IntroDone")),
            "Open", Clip("Results_Open", 1.2f, Ev(0f, "Evt_ShakeResultsScreen", 0.3f), Ev(0.2f, "Evt_ShowTieredChest"),
                Ev(0.3f, "Evt_ChestOpened", 0.5f), Ev(0.4f, "Evt_TurnOnStars"), Ev(1.2f, "Evt_Finished")));
    }

    public static void QuestPopup(GameObject go)
    {
        Anim(go, "Popup",
            "Popup", Clip("QuestPopup_Show", 2.5f, Ev(2.5f, "Evt_FinishedPopup")),
            "ForceExit", Clip("QuestPopup_Exit", 0.3f, Ev(0.3f, "Evt_FinishedPopup")));
    }

    public static void UpgradeField(GameObject go)
    {
        Anim(go, null,
            "Buy", Clip("UpgradeField_Buy", 0.3f, Ev(0.2f, "Evt_StartFillingProgressBar")),
            "FinishBuying", Clip("UpgradeField_Finish", 0.2f));
    }

    // UIUpgradeScreenAnimatorTrigger objects: the bottom list's slide, the bought ball, the upgrade.
    public static void UpgradeBottomPanel(GameObject go)
    {
        AnimationClip slide = Clip("Upgrade_ListSlide", 0.3f, Ev(0.15f, "Evt_OutOfScreen"), Ev(0.3f, "Evt_Switched"));
        Anim(go, null, "MoveLeft", slide, "MoveRight", slide);
    }

    public static void BuyBall(GameObject go)
    {
        Anim(go, "BuyBall", "BuyBall", Clip("Upgrade_BuyBall", 1.2f, Ev(0.3f, "Evt_CameraShake"),
            Ev(0.5f, "Evt_BallBoughtAnimationRespawnNewBall"), Ev(0.7f, "Evt_NewBallText"), Ev(1.2f, "Evt_DisableObject")));
    }

    public static void UpgradeBall(GameObject go)
    {
        Anim(go, "Upgrade", "Upgrade", Clip("Upgrade_UpgradeBall", 0.6f, Ev(0.2f, "Evt_CameraShake"), Ev(0.6f, "Evt_DisableObject")));
    }

    public static void UpgradeScreen(GameObject go, AnimationClip intro, AnimationClip outro)
    {
        Anim(go, "Intro", "Intro", intro, "Outro", outro, "Shake", Clip("Upgrade_Shake", 0.3f));
    }

    // The level button's unlock calls Evt_UnlockInstant half way.
    public static AnimationClip LevelButton(GameObject go)
    {
        AnimationClip unlock = Clip("LevelButton_Unlock", 0.6f, Ev(0.3f, "Evt_UnlockInstant"));
        Anim(go, null, "Unlock", unlock);
        return unlock;
    }

    public static void Exit(GameObject go)
    {
        Anim(go, null, "Open", Clip("Exit_Open", 0.5f), "Shoot", Clip("Exit_Shoot", 0.5f));
    }

    // Hit-score texts, one controller per combo level.
    public static RuntimeAnimatorController[] HitScore()
    {
        return new[] { Controller("Hit", "Hit", Clip("HitScore0", 0.5f)), Controller("Hit", "Hit", Clip("HitScore1", 0.5f)), Controller("Hit", "Hit", Clip("HitScore2", 0.5f)) };
    }
}
