/*
 * Declares a plain class whose constructor and ApplySafeArea method take no arguments and do
 * nothing when called.
 */
using UnityEngine;

public class SafeScreenAreaController {

    public SafeScreenAreaController()
    {
        
    }

    public void ApplySafeArea(){
    }
}
