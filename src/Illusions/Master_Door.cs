/*
 * Drives a door GameObject through a closed, opening, open and closing cycle. A Used event while
 * closed starts a PU_VectorFly toward Position plus the open direction, and its ReachedPosition
 * event marks the door open and stamps the time. Touch, which WorldLive.TouchMasters calls on each
 * registered Master, starts the move back along the negated direction once more than three seconds
 * have passed, and the next ReachedPosition marks the door closed. An idle door struck from the
 * front opens as if it were used.
 */
using System;

using Microsoft.DirectX;

namespace Illusions
{
    class Master_Door : Master
    {

        public GameObject GO_Door;
        public float GO_DoorWidth;
        private Boolean opening = false;
        private Boolean closing = false;
        private Boolean open = false;
        private Boolean close = true;
        private Vector3 GO_DoorOpenDirection;
        private DateTime openedTime;

        public Master_Door(GameObject GO, float DoorWidth, Vector3 openDirection)
        {
            this.GO_Door = GO;
            this.GO_DoorWidth = DoorWidth;
            this.GO_DoorOpenDirection = openDirection;
            // The door object points back to this master, which is the path WorldLive uses to
            // deliver collision events here.
            this.GO_Door.Master = this;
        }

        public void Touch()
        { 
            // wenn die Tuer offen ist, dann kurz voher wieder schliessen
            if (this.open)
            {
                TimeSpan openedSeconds = DateTime.Now.Subtract(this.openedTime);
                // Before more than 3 s have passed Touch does nothing; at 2.9 s the door stays
                // open.
                if (openedSeconds.TotalSeconds > 3)
                {
                    this.closing = true;
                    this.open = false;
                    GO_Door.PU = new PU_VectorFly(GO_Door.Position + -GO_DoorOpenDirection, GO_Door, GO_DoorWidth, this);
                }
            }
        }

        public void HandlePU_Event(PositionUpdater PU, string PU_Event)
        {
           
            if (PU_Event == PU_EventTypes.ReachedPosition)
            {
                if (this.opening)
                {
                    GO_Door.PU = null;
                    this.open = true;
                    this.opening = false;
                    this.openedTime = DateTime.Now;
                }
                else
                {
                    // Any ReachedPosition while not opening is taken as the end of a close.
                    GO_Door.PU = null;
                    this.closing = false;
                    this.close = true;
                    this.open = false;
                    this.opening = false;
                }
            }

        }

        public void HandleGO_Event(GameObject GO, string GO_Event)
        {
            if (GO_Event == GO_EventTypes.Used)
            {
                // Use is ignored unless the door is fully closed, so using it while it moves or
                // stands open has no effect.
                if (this.close)
                {
                    this.close = false;
                    this.opening = true;
                    GO_Door.PU = new PU_VectorFly(GO_Door.Position + GO_DoorOpenDirection, GO_Door, GO_DoorWidth, this);
                }
            }
        }


        public void HandleCollisionEvent(InterceptionConnector IC, GameObject GO, GameObject Opposite)
        {
            // A collision while moving changes nothing: the door is not held back (the mass rule
            // holds the lighter object), so it still travels its full width.
            if (this.opening || this.closing)
            {
            }
            else
            {
                // Holds only when the door is the connector's destination, meaning another
                // object's front ray struck the door nearer than the 1000 limit; the single &
                // evaluates both sides.
                if (GO == IC.DestinationObject & IC.InterceptionType.Front < 1000.0f)
                {
                    HandleGO_Event(GO, GO_EventTypes.Used);
                }
            }
        }


    }
}
