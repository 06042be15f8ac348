/*
 * Declares callbacks an owner implements to receive position-updater, game-object and collision
 * events, plus Touch.
 */
namespace Illusions
{
    interface Master
    {
        void HandlePU_Event(PositionUpdater PU, string PU_Event);
        void HandleGO_Event(GameObject GO, string GO_Event);
        void HandleCollisionEvent(InterceptionConnector IC, GameObject GO, GameObject Opposite);
        void Touch();
    }
}
