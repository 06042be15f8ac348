/*
 * Builds a debug text block from a WorldLive instance by appending lines to DisplayText. Nothing
 * here clears that text, so repeated calls keep growing it.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

namespace Illusions
{
    class IConsole
    {
        WorldLive WL;
        public string DisplayText = "";

        // console Commands
        public IConsole(WorldLive tmpWL)
        {
            WL = tmpWL;
        }

        public void DebugInfo()
        {
            // Reads element 0 of MovingGameObjects as the viewpoint object, so that collection
            // must not be empty when this runs.
            DisplayText += "VP: " + WL.MovingGameObjects[0].Position.X + " " + WL.MovingGameObjects[0].Position.Y + " " + WL.MovingGameObjects[0].Position.Z + "\n";
         

            DisplayText += "Static: " + WL.StaticGameObjects.Count + "\n";
            DisplayText += "Moving: " + WL.MovingGameObjects.Count + "\n";
            DisplayText += "All: " + WL.GameObjects.Count + "\n";

          // Writes one block per interception connector: the destination object's name, then each
          // direction flag of its InterceptionType.
          for (int i = 0; i < WL.ICConnectors.Count; i++)
          {
              DisplayText += "[Intercept] " + WL.ICConnectors[i].DestinationObject.Name + " \n";
              DisplayText += "Front:" + WL.ICConnectors[i].InterceptionType.Front + "\n";
              DisplayText += "Rear:" + WL.ICConnectors[i].InterceptionType.Rear + "\n";
              DisplayText += "UP:" + WL.ICConnectors[i].InterceptionType.Up + "\n";
              DisplayText += "Down:" + WL.ICConnectors[i].InterceptionType.Down + "\n";
              DisplayText += "Left:" + WL.ICConnectors[i].InterceptionType.Left + "\n";
              DisplayText += "Rigth:" + WL.ICConnectors[i].InterceptionType.Right + "\n";
              DisplayText += "InAir:" + WL.ICConnectors[i].InterceptionType.DownInAir + "\n";
          }
        }
    }
}
