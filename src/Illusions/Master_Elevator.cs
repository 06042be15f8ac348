/*
 * Drives a lift made of a platform and a controller object that move together one level per use.
 * Using the controller, directly or through a front collision, starts a PU_VectorFly on both
 * objects. The platform's ReachedPosition event then removes both updaters and allows the next
 * use. The moving flag blocks new rides while one is under way.
 */
namespace Illusions
{
    class Master_Elevator:Master
    {
        int countLevels = 0;
        int actualLevel = 0;
        float LevelHeight;
        GameObject GO_Plattf;
        GameObject GO_Contr;
        bool moving= false;
        int direction = 1;
        public Master_Elevator(GameObject tmpPlattf, GameObject tmpContr,float tmpLevelHeight, int tmpCountLevels)
        {
            this.GO_Plattf = tmpPlattf;
            this.GO_Contr = tmpContr;
            this.LevelHeight = tmpLevelHeight;
            this.countLevels = tmpCountLevels;
            GO_Plattf.Master = this;
            GO_Contr.Master = this;
        }


        public void HandlePU_Event(PositionUpdater PU, string PU_Event)
        {
            if ((PU.G == this.GO_Plattf) && (PU_Event == PU_EventTypes.ReachedPosition))
            {
                // The controller's updater is dropped too, even if its own trip has not finished.
                // Its own ReachedPosition events are ignored because their PU.G is not the
                // platform.
                GO_Contr.PU = null;
                GO_Plattf.PU = null;
                moving = false;
            }
        }

        public void HandleGO_Event(GameObject GO, string GO_Event) //handles GO_Event - not neccessarily! at the time of receiving
        {

            if ((GO == GO_Contr) && !moving)
            {
                // Each use rides one level, up to the top level and then down again to level 0.
                if (actualLevel + direction < 0 || actualLevel + direction >= countLevels)
                {
                    // With 5 levels the ride goes 0, 1, 2, 3, 4. Then 4+1=5 is out of range, so
                    // direction flips and it goes 3, 2, 1, 0, where 0-1<0 flips it again.
                    direction = -direction;
                }
                actualLevel = actualLevel + direction;
                // Both targets are one unit straight up or down, so both fly by LevelHeight
                // together.
                GO_Plattf.PU = new PU_VectorFly(GO_Plattf.Position + new Microsoft.DirectX.Vector3(0, direction, 0), GO_Plattf, LevelHeight, this);
                GO_Contr.PU = new PU_VectorFly(GO_Contr.Position + new Microsoft.DirectX.Vector3(0, direction, 0), GO_Contr, LevelHeight, this);
                moving = true;
            }
        }
        public void HandleCollisionEvent(InterceptionConnector IC, GameObject GO, GameObject Opposite)
        {
            if (GO_Contr == IC.DestinationObject && IC.InterceptionType.Front < 1000)
            {
                this.HandleGO_Event(GO_Contr, GO_EventTypes.Used);
            }
        }
        public void Touch()
        {
        }
    }
    
}
