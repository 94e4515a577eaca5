/*
 * Empty marker event whose type alone signals a request to abort the game.
 */
using System;

namespace MaskRush
{
    internal class UIAbortGameEvent : EventArgs
    {
        
    }
}
