/*
 * Turns keyboard and mouse state into movement of one GameObject each time Move is called. Arrow
 * keys shift its PreCalcPosition relative to its heading AngleY, and the mouse turns AngleY and
 * AngleX. Space sets the Using flag and Escape sets the shared WorldLive.Exit flag. The rays are
 * then derived again from the updated object.
 */
using System;

using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;

namespace Illusions
{
    class PU_UserInput : PositionUpdater
    {
        Device Ctrl_Keyboard, Ctrl_Mouse;

        //Konstruktor
        public PU_UserInput(GameObject tmpG, WindowsApplication1.DisplayForm D)
        {
            G = tmpG;
            Ctrl_Keyboard = new Device(SystemGuid.Keyboard);
            // Non-exclusive foreground access: input arrives only while the form has focus, and
            // other programs can still read the devices.
            Ctrl_Keyboard.SetCooperativeLevel(D, CooperativeLevelFlags.NonExclusive | CooperativeLevelFlags.Foreground);
            Ctrl_Keyboard.Acquire();

            Ctrl_Mouse = new Device(SystemGuid.Mouse);
            Ctrl_Mouse.SetCooperativeLevel(D, CooperativeLevelFlags.NonExclusive | CooperativeLevelFlags.Foreground);
            Ctrl_Mouse.Acquire();
        }


        public override void Move()
        {
            KeyboardState keys;
            try
            {
                keys = Ctrl_Keyboard.GetCurrentKeyboardState();
            }
            catch (InputException)
            {
                // Nach Fokusverlust neu anfordern; bis dahin gibt es keine Eingabe
                try
                {
                    // Both devices are reacquired together, and the mouse is not read in a skipped
                    // frame either; a failed reacquire is ignored and tried again on the next
                    // call.
                    Ctrl_Keyboard.Acquire();
                    Ctrl_Mouse.Acquire();
                }
                catch (InputException)
                {
                }
                return;
            }

            // Esc beendet das Spiel
            if (keys[Key.Escape])
            {
                WorldLive.Exit = true; // stoppt Hauptschleife
            }
            // Leertaste
            if (keys[Key.Space])
            {
                G.ActionState.Using = true;
            }
            else
            {
                G.ActionState.Using = false;
            }



            // verschiebt in X - Richtung
            if (keys[Key.RightArrow])
            {
                // Heading vectors from AngleY: forward is (sin, 0, cos) and right is (cos, 0,
                // -sin), so at AngleY = 0 Right moves +X and Up moves +Z.
                Vector3 tmpVector = new Vector3();
                tmpVector.Z = tmpVector.Z + (float)-Math.Sin(G.AngleY);
                tmpVector.X = tmpVector.X + (float)Math.Cos(G.AngleY);
                tmpVector.Normalize();
                // Each held key adds Speed on its own, so Up plus Right moves about 1.41 * Speed
                // per call and opposite keys cancel.
                G.PreCalcPosition = G.PreCalcPosition + (tmpVector * G.GType.Speed);
            }

            if (keys[Key.LeftArrow])
            {

                Vector3 tmpVector = new Vector3();
                tmpVector.Z = tmpVector.Z + (float)Math.Sin(G.AngleY);
                tmpVector.X = tmpVector.X + (float)-Math.Cos(G.AngleY);
                tmpVector.Normalize();
                G.PreCalcPosition = G.PreCalcPosition + (tmpVector * G.GType.Speed);

            }

            if (keys[Key.DownArrow])
            {

                Vector3 tmpVector = new Vector3();
                tmpVector.X = tmpVector.X + (float)Math.Sin(G.AngleY);
                tmpVector.Z = tmpVector.Z + (float)Math.Cos(G.AngleY);
                tmpVector.Normalize();
                // Down subtracts the forward vector instead of building a reversed one.
                G.PreCalcPosition = G.PreCalcPosition - (tmpVector * G.GType.Speed);

            }

            if (keys[Key.UpArrow])
            {

                Vector3 tmpVector = new Vector3();
                tmpVector.X = tmpVector.X + (float)Math.Sin(G.AngleY);
                tmpVector.Z = tmpVector.Z + (float)Math.Cos(G.AngleY);
                tmpVector.Normalize();
                G.PreCalcPosition = G.PreCalcPosition + (tmpVector * G.GType.Speed);

            }

            MouseState mouse_state = Ctrl_Mouse.CurrentMouseState;
            // Mouse X and Y are relative counts since the last read, scaled by 0.005 rad per
            // count: 100 counts to the right turn AngleY by 0.5 rad, and Y is negated so moving
            // the mouse down lowers AngleX.
            G.AngleY = G.AngleY + mouse_state.X * 0.005f;

            G.AngleX = G.AngleX + mouse_state.Y * -0.005f;

            // Rays are derived from G only after both its position and its angles have changed
            // this call.
            WorldMath.GameObject_DeriveRays(G);
        }

    }
}
