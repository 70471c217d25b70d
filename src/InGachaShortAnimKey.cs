/*
 * Forwards animation-side calls to an InGachaEffect_Short to show the result, close it or play
 * sound; showing and closing do nothing without a UI state machine.
 */
using UnityEngine;

public class InGachaShortAnimKey : MonoBehaviour {

    public InGachaEffect_Short _eventGacha;

    public void _CallByView()
    {
        if ( UIStateMachine.StaticUIMachine == null ) return;
        if ( _eventGacha != null ) {
            _eventGacha.CallByResultView();
        }
    }

    public void _EnableFunc()
    {
        if ( UIStateMachine.StaticUIMachine == null ) return;
        _eventGacha.CloseFunc();
    }

    void _Sound()
    {
        _eventGacha.SetSoundPlay();
    }
}
