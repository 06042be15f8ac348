using System;

namespace Illusions
{
    /// <summary>
    /// Each side holds the distance to a blocking object; 1000 means nothing blocks that side.
    /// </summary>
    class InterceptionType
    {//eine Klasse fuer die moeglichen(?) blockaden in jede Richtung
        public int countInterceptionRays = 0;//Beruehrung mit mehreren Strahlen(Moeglich?)
        public float Front = 1000;
        public float Rear = 1000;
        public float Left = 1000;
        public float Right = 1000;
        public float Up = 1000;
        public float Down = 1000;
        public float DownInAir = 1000;
    }

    /// <summary>
    /// Records one possible collision between a pair of objects together with the per-side
    /// distances.
    /// </summary>
    class InterceptionConnector //eine Klasse die jeden moeglichen Konflikt zwischen zwei Objekten beinhaltet...
    {
        public GameObject SourceObject; //The Object that collides depends on the velocity
        public GameObject DestinationObject;
        public InterceptionType InterceptionType;
        public InterceptionConnector(GameObject S, GameObject D, InterceptionType IType)
        {
            this.SourceObject = S;
            this.DestinationObject = D;
            this.InterceptionType = IType;
        }
        /* the sourceobject will be sent by the intercepting ray, the destination object is the one that stores the byte block model*/
    }
}
