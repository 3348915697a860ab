// Stand-in for the Control Freak 2 touch-input asset: its input reads the engine's input.
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Input.GetKeyDown(key);
        }
    }
}
