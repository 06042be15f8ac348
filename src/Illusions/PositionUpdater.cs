/*
 * Base mover whose Move does nothing; subclasses override it and count Step.
 */
using Microsoft.DirectX;

namespace Illusions
{
    class PositionUpdater
    {
        
        public GameObject G;
        public int Step = 0;
        public void init()
        { 
        }
        public virtual void Move()
        {
        }
    }
}
