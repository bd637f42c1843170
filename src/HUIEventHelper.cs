/*
 * Each add/remove pair wraps HUIEventManager for one game event id. Removal uses list equality, so
 * only an equal delegate (same method and target) is removed; a fresh lambda never matches the one
 * that was added.
 */
using System;
using Pelvavik;

/// <summary>
/// Shortcuts for the game screen's buttons: hint, reset, skip guide and undo.
/// </summary>
public static class HUIEventHelper
{
    public static void AddHintListener(Action<HUIEvent> listener)
    {
        // Adding the same listener twice makes it run twice per dispatch, and each Remove call
        // takes away one copy.
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Hint, listener);
    }

    public static void RemoveHintListener(Action<HUIEvent> listener)
    {
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Hint, listener);
    }

    public static void AddResetListener(Action<HUIEvent> listener)
    {
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Reset, listener);
    }

    public static void RemoveResetListener(Action<HUIEvent> listener)
    {
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Reset, listener);
    }

    public static void AddSkipGuideListener(Action<HUIEvent> listener)
    {
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Skip_NewbieGuide, listener);
    }

    public static void RemoveSkipGuideListener(Action<HUIEvent> listener)
    {
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Skip_NewbieGuide, listener);
    }

    public static void AddUndoListener(Action<HUIEvent> listener)
    {
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Undo, listener);
    }

    public static void RemoveUndoListener(Action<HUIEvent> listener)
    {
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Undo, listener);
    }
}
