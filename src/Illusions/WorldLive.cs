/*
 * Holds every GameObject in overlapping lists chosen by its type flags and runs the world's
 * collision pass on them. CheckInterceptions casts rays from moving objects against nearby meshes
 * and stores each pair with a hit as an InterceptionConnector in ICConnectors. HandleInterceptions
 * turns those connectors into corrections of PreCalcPosition, then notifies the Master of each
 * side. RealizePreCalcPosition copies PreCalcPosition into Position for moving objects, so
 * corrections count only if they come before it, and ICConnectors keeps growing until
 * ClearInterceptions empties it.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

namespace Illusions
{
    class WorldLive
    {

        /// <summary>
        /// Static and shared; PU_UserInput sets it when Escape is held.
        /// </summary>
        public static Boolean Exit = false;

        public WorldSkyBox SkyBox;
        public PhysicalConstants PhysicalConst;

        /// <summary>
        /// GameObjects holds every added object; MovingGameObjects and StaticGameObjects split it
        /// by GType.Moving, so each object is in exactly one of the two.
        /// </summary>
        public List<GameObject> GameObjects = new System.Collections.Generic.List<GameObject>();
        public List<GameObject> MovingGameObjects = new System.Collections.Generic.List<GameObject>();
        public List<GameObject> StaticGameObjects = new System.Collections.Generic.List<GameObject>();

        // Gruppe 1
        public List<GameObject> CollideableStaticGameObjects = new System.Collections.Generic.List<GameObject>();
        /// <summary>
        /// Moving objects whose type is Collideable; those also flagged CollideableToStatic go into
        /// CollideableToStaticMovingGameObjects as well, while that flag is ignored for static
        /// objects.
        /// </summary>
        public List<GameObject> CollideableMovingGameObjects = new System.Collections.Generic.List<GameObject>();
        // Gruppe 2
        public List<GameObject> CollideableToStaticMovingGameObjects = new System.Collections.Generic.List<GameObject>();
        // Gruppe 3
        public List<GameObject> SolidGameObjects = new System.Collections.Generic.List<GameObject>();
        /// <summary>
        /// Every object lands in exactly one of SolidGameObjects and AlphaBlendedGameObjects,
        /// chosen by GType.AlphaBlend.
        /// </summary>
        public List<GameObject> AlphaBlendedGameObjects = new System.Collections.Generic.List<GameObject>();

        /// <summary>
        /// Used here only by TouchMasters; collision events reach a Master through
        /// GameObject.Master whether or not it is in this list.
        /// </summary>
        public List<Master> Masters = new System.Collections.Generic.List<Master>();

        // Liste der Kollisionen
        public System.Collections.Generic.List<InterceptionConnector> ICConnectors = 
            new System.Collections.Generic.List<InterceptionConnector>();
        public WorldLive()
        {
            PhysicalConst = new PhysicalConstants();
        }
 
        /// <summary>
        /// Calls Touch on each Master in list order, which lets time-based masters such as
        /// Master_Door act once per call.
        /// </summary>
        public void TouchMasters()
        {
            for (int i = 0; i < Masters.Count; i++)
            {
                Masters[i].Touch();
            }
        }
        public void DrawWorldObjects()
        {
            if (SkyBox != null)
            {
                SkyBox.Draw();
            }
        }

        /// <summary>
        /// Transparent objects are rendered after all solid ones so they blend over what is already
        /// in the frame.
        /// </summary>
        public void DrawGameObjects()
        {
            // Koerper werden zuerst gezeichnet
            for (int i = 0; i < SolidGameObjects.Count; i++)
            {
                SolidGameObjects[i].Render();
            }
            // dann transparente Koerper
            for (int i = 0; i < AlphaBlendedGameObjects.Count; i++)
            {
                AlphaBlendedGameObjects[i].Render();
            }

        }
        
        /// <summary>
        /// The flags are read at add time and RemoveGameObject repeats the same tests, so a type's
        /// flags must not change while its objects are in the world, or they stay behind in some
        /// lists.
        /// </summary>
        public void AddGameObject(GameObject G)
        {
            GameObjects.Add(G);
            if (G.GType.Moving)
            {
                MovingGameObjects.Add(G);
                if (G.GType.Collideable)
                {
                    CollideableMovingGameObjects.Add(G);
                    if (G.GType.CollideableToStatic)
                    {
                        CollideableToStaticMovingGameObjects.Add(G);
                    }
                }
            }
            else
            {
                StaticGameObjects.Add(G);
                if (G.GType.Collideable)
                {
                    CollideableStaticGameObjects.Add(G);
                }
            }

            if (G.GType.AlphaBlend)
            {
                AlphaBlendedGameObjects.Add(G);
            }
            else
            {
                SolidGameObjects.Add(G);
            }
        }

        // Entfernt ein GameObject
        public void RemoveGameObject(GameObject G)
        {
            // List.Remove drops only the first match and ignores absent objects, so removing an
            // object that was never added changes nothing.
            GameObjects.Remove(G);
            if (G.GType.Moving)
            {
                MovingGameObjects.Remove(G);
                if (G.GType.Collideable)
                {
                    CollideableMovingGameObjects.Remove(G);
                    if (G.GType.CollideableToStatic)
                    {
                        CollideableToStaticMovingGameObjects.Remove(G);
                    }
                }
            }
            else
            {
                StaticGameObjects.Remove(G);
                if (G.GType.Collideable)
                {
                    CollideableStaticGameObjects.Remove(G);
                }
            }

            if (G.GType.AlphaBlend)
            {
                AlphaBlendedGameObjects.Remove(G);
            }
            else
            {
                SolidGameObjects.Remove(G);
            }
        }

        // untersucht alle Objekte, ob es Interceptions gibt
        // je nach Anzahl Interceptions wird dann anderweitig gehandelt
        public void CheckInterceptions()
        {
            // Each pair test below replaces this value with a fresh result from RayIntercepted.
            InterceptionType tmpIT = new InterceptionType();
            // 1. Schritt - Ueberpruefe alle Kollideable-Static-Objekte 
            for (int i = 0; i < this.CollideableStaticGameObjects.Count; i++)
            {
                // Step 1 pairs every static collideable object with every moving object flagged
                // CollideableToStatic; 10 static and 3 such moving objects give 30 nearness
                // checks.
                for (int ii = 0; ii < this.CollideableToStaticMovingGameObjects.Count; ii++)
                {
                    // wenn Objekte in der noetigen Naehe zueinander stehen, erst dann rechnen
                    if (WorldMath.ObjectIsNear(this.CollideableStaticGameObjects[i], this.CollideableToStaticMovingGameObjects[ii]))
                    {
                        // The static object supplies the mesh and the moving one the rays, so the
                        // moving object becomes the connector's SourceObject and the static one
                        // its DestinationObject.
                        tmpIT = this.RayIntercepted(CollideableStaticGameObjects[i], CollideableToStaticMovingGameObjects[ii]);
                        if (tmpIT.countInterceptionRays>0)
                        {
                            this.ICConnectors.Add(new InterceptionConnector(CollideableToStaticMovingGameObjects[ii], CollideableStaticGameObjects[i], tmpIT));
                        }
                    }
                }
            }

            // 2. Schritt - Ueberpruefe alle Kollideable-Moving-Objekte
            if (CollideableMovingGameObjects.Count > 1)
            {
                // Step 2 tests each unordered pair once: ii starts at i + 1, so 4 objects give 6
                // pairs and no object is paired with itself.
                for (int i = 0; i < this.CollideableMovingGameObjects.Count - 1; i++)
                {
                    for (int ii = i+1; ii < this.CollideableMovingGameObjects.Count; ii++)
                    {
                        // wenn Objekte in der noetigen Naehe zueinander stehen, erst dann rechnen
                        if (WorldMath.ObjectIsNear(CollideableMovingGameObjects[i], CollideableMovingGameObjects[ii]))
                        {
                            // Rays come from CollideableMovingGameObjects[i] and are tested against the mesh
                            // of [ii], so [i] becomes the connector's SourceObject.
                            tmpIT = this.RayIntercepted(CollideableMovingGameObjects[ii], CollideableMovingGameObjects[i]);
                            if (tmpIT.countInterceptionRays > 0)
                            {
                                // A pair is stored only when a ray from [i] hits [ii]; rays from
                                // [ii] against [i] are not cast for this pair.
                                this.ICConnectors.Add(new InterceptionConnector(CollideableMovingGameObjects[i], CollideableMovingGameObjects[ii], tmpIT));
                            }
                        }
                    }
                }
            }

        }

        // muss nach jedem kompletten Interceptionscannen Clear() aufgerufen werden,
        // ansonsten wird die Liste unheimlich lang und wachens ins X
        public void ClearInterceptions()
        {
            this.ICConnectors.Clear();
        }

        // rechnet alle Interceptions aus
        public void HandleInterceptions()
        {
            float fallingHeightMetersPerFrame;
            for (int i = 0; i < ICConnectors.Count; i++)
            {
                // The branch depends on whether the hit object moves; the source is always a
                // moving object, because CheckInterceptions casts rays only from moving objects.
                if (ICConnectors[i].DestinationObject.GType.Moving) //MovingObject
                {
                    // Only distances below 1000 count as hits here; this branch handles any side
                    // or upward hit, and the vertical handling further down runs only when none of
                    // these five fired.
                    if (ICConnectors[i].InterceptionType.Rear < 1000
                        | ICConnectors[i].InterceptionType.Front < 1000
                        | ICConnectors[i].InterceptionType.Left < 1000
                        | ICConnectors[i].InterceptionType.Right < 1000
                        | ICConnectors[i].InterceptionType.Up < 1000)
                    {
                            if (ICConnectors[i].InterceptionType.Front < 1000
                                & ICConnectors[i].InterceptionType.Left < 1000)
                            {
                                // Front and Left both hit: the proposed move is dropped and the
                                // source is placed twice its Right ray vector away from its
                                // current Position.
                                ICConnectors[i].SourceObject.PreCalcPosition =
                                    ICConnectors[i].SourceObject.Position +
                                    ICConnectors[i].SourceObject.Rays.Right * 2;
                            }
                            else if (ICConnectors[i].InterceptionType.Left < 1000.0f
                                    & ICConnectors[i].InterceptionType.Front == 1000.0f)
                            {
                                // Only Left hit, with Front exactly 1000: the same sidestep to the
                                // right.
                                ICConnectors[i].SourceObject.PreCalcPosition =
                                    ICConnectors[i].SourceObject.Position +
                                    ICConnectors[i].SourceObject.Rays.Right * 2;
                            }
                            else
                            {
                                // Otherwise the mass rule decides which proposed move is
                                // cancelled: with source MassFactor 1 and destination 3 only the
                                // source is held at its Position, and with equal masses both are
                                // held.
                                if (ICConnectors[i].SourceObject.GType.MassFactor <= ICConnectors[i].DestinationObject.GType.MassFactor)
                                {
                                    ICConnectors[i].SourceObject.PreCalcPosition =
                                        ICConnectors[i].SourceObject.Position;
                                }
                                // With source 3 and destination 1 only the destination is held, so
                                // the heavier source keeps its move.
                                if (ICConnectors[i].SourceObject.GType.MassFactor >= ICConnectors[i].DestinationObject.GType.MassFactor)
                                {
                                    ICConnectors[i].DestinationObject.PreCalcPosition =
                                        ICConnectors[i].DestinationObject.Position;
                                }
                            }
                    }
                    else
                    {
                        if (ICConnectors[i].InterceptionType.Down < 1000.0f)
                        {
                            // Ground contact: Y is raised by yLen - Down so the Down hit sits
                            // exactly at yLen; with yLen 50 and Down 30 the object rises by 20.
                            ICConnectors[i].SourceObject.PreCalcPosition.Y =
                                (ICConnectors[i].SourceObject.PreCalcPosition.Y +
                                (ICConnectors[i].SourceObject.Rays.yLen - ICConnectors[i].InterceptionType.Down)); 
                        }
                        else 
                        {
                            // No ground within yLen but something further below: only objects
                            // whose type has GForce fall.
                            if (ICConnectors[i].InterceptionType.DownInAir < 1000
                                & ICConnectors[i].InterceptionType.Down >= 1000)
                            {
                                if (ICConnectors[i].SourceObject.GType.GForce)
                                {
                                    // wenn GameObject von einer Kante fällt, dann wieder zurucksetzen
                                    fallingHeightMetersPerFrame = this.PhysicalConst.FallingHeight;
                                    // The fall is capped so the object does not sink into the
                                    // ground: FallingHeight 10, DownInAir 55 and yLen 50 give 45 <
                                    // 50, so it falls only 5 and ends exactly yLen above the hit.
                                    if (ICConnectors[i].InterceptionType.DownInAir - fallingHeightMetersPerFrame < ICConnectors[i].SourceObject.Rays.yLen)
                                    {
                                        fallingHeightMetersPerFrame = (ICConnectors[i].InterceptionType.DownInAir - ICConnectors[i].SourceObject.Rays.yLen);
                                    }
                                    ICConnectors[i].SourceObject.PreCalcPosition.Y =
                                        ICConnectors[i].SourceObject.PreCalcPosition.Y - fallingHeightMetersPerFrame;
                                }
                            }
                        }
                    }
                }
                else //StaticObject
                {
                    // Static destination: the same two Left rules, mirrored cases for the Right
                    // ray, and no mass rule, because only the source is ever moved here.
                    if (ICConnectors[i].InterceptionType.Rear < 1000
                        | ICConnectors[i].InterceptionType.Front < 1000
                        | ICConnectors[i].InterceptionType.Left < 1000
                        | ICConnectors[i].InterceptionType.Right < 1000
                        | ICConnectors[i].InterceptionType.Up < 1000)
                    {
                        {
                            if (ICConnectors[i].InterceptionType.Front < 1000
                                & ICConnectors[i].InterceptionType.Left < 1000)
                            {
                                ICConnectors[i].SourceObject.PreCalcPosition =
                                    ICConnectors[i].SourceObject.Position +
                                    ICConnectors[i].SourceObject.Rays.Right * 2;
                            }
                            else if (ICConnectors[i].InterceptionType.Left < 1000.0f
                                    & ICConnectors[i].InterceptionType.Front == 1000.0f)
                            {
                                ICConnectors[i].SourceObject.PreCalcPosition =
                                ICConnectors[i].SourceObject.Position +
                                 ICConnectors[i].SourceObject.Rays.Right * 2;
                            }
                            else if (ICConnectors[i].InterceptionType.Front < 1000.0f
                                    & ICConnectors[i].InterceptionType.Right < 1000.0f)
                            {
                                // Front and Right both hit: the source sidesteps twice its Left
                                // ray vector from its Position.
                                ICConnectors[i].SourceObject.PreCalcPosition =
                                ICConnectors[i].SourceObject.Position +
                                 ICConnectors[i].SourceObject.Rays.Left * 2;
                            }
                            else if (ICConnectors[i].InterceptionType.Right < 1000.0f
                                    & ICConnectors[i].InterceptionType.Front == 1000.0f)
                            {
                                // Only Right hit, with Front exactly 1000: the same sidestep to
                                // the left.
                                ICConnectors[i].SourceObject.PreCalcPosition =
                                    ICConnectors[i].SourceObject.Position +
                                    ICConnectors[i].SourceObject.Rays.Left * 2;
                            }
                            else 
                            {
                                // Any other side or upward hit, such as Front alone or Rear,
                                // cancels the source's proposed move entirely.
                                ICConnectors[i].SourceObject.PreCalcPosition =
                                    ICConnectors[i].SourceObject.Position;
                            }
                        }
                    }
                    else //StaticObject
                    {
                        // Vertical handling matches the moving-destination case: lift onto the
                        // ground, or fall with the same cap.
                        if (ICConnectors[i].InterceptionType.Down < 1000.0f)
                        {
                            ICConnectors[i].SourceObject.PreCalcPosition.Y =
                                (ICConnectors[i].SourceObject.PreCalcPosition.Y +
                                (ICConnectors[i].SourceObject.Rays.yLen - ICConnectors[i].InterceptionType.Down)); 
                        }
                        else 
                        {
                            if (ICConnectors[i].InterceptionType.DownInAir < 1000
                                & ICConnectors[i].InterceptionType.Down >= 1000)
                            {
                                if (ICConnectors[i].SourceObject.GType.GForce)
                                {
                                    // wenn GameObject von einer Kante fällt, dann wieder zurucksetzen
                                    fallingHeightMetersPerFrame = this.PhysicalConst.FallingHeight;
                                    if (ICConnectors[i].InterceptionType.DownInAir - fallingHeightMetersPerFrame < ICConnectors[i].SourceObject.Rays.yLen)
                                    {
                                        fallingHeightMetersPerFrame = (ICConnectors[i].InterceptionType.DownInAir - ICConnectors[i].SourceObject.Rays.yLen);
                                    }
                                    ICConnectors[i].SourceObject.PreCalcPosition.Y =
                                        ICConnectors[i].SourceObject.PreCalcPosition.Y - fallingHeightMetersPerFrame;
                                }
                            }
                        }
                    }
                }

                // hier werden die Meldungen an den Master gesendet
                if (ICConnectors[i].SourceObject.Master != null)
                {
                    // Both sides are told, each passed as the second argument with the other as
                    // the third, so a Master compares that argument with IC.SourceObject or
                    // IC.DestinationObject to learn its role.
                    ICConnectors[i].SourceObject.Master.HandleCollisionEvent(
                        ICConnectors[i], 
                        ICConnectors[i].SourceObject,
                        ICConnectors[i].DestinationObject);
                }
                if (ICConnectors[i].DestinationObject.Master != null)
                {
                    ICConnectors[i].DestinationObject.Master.HandleCollisionEvent(
                        ICConnectors[i],
                        ICConnectors[i].DestinationObject,
                        ICConnectors[i].SourceObject);
                }

            }
        
        
        
        }

        // korrigiert die aktuelle Position mit der errechneten ueberein
        public void RealizePreCalcPosition()
        {
            // Only moving objects are copied; a static object's PreCalcPosition is never written
            // back into Position here.
            for (int i = 0; i < MovingGameObjects.Count; i++)
            {
                MovingGameObjects[i].Position = MovingGameObjects[i].PreCalcPosition;
            }
        }

        // prueft ob Strahlen der QuellObjekts am ZielObjekt haengen -->Durschusspunkt im Strahl
        public InterceptionType RayIntercepted(GameObject G, GameObject G_RD)
        {
            //Object G; der Ray-teilnehmende des gerade bearbeiteten Objekts
            //Object G_RD; das versutche Raydowns
            IntersectInformation intersect = new IntersectInformation();
            Boolean info;

            InterceptionType tmpIT = new InterceptionType();

            // The ray origin is G_RD's mesh center moved into G's mesh space by subtracting G's
            // position: G at (100,0,0), G_RD at (110,0,0) and center (0,25,0) give (10,25,0). Only
            // positions are used, with no rotation or scale of G.
            info=G.GType.VO.Mesh.Intersect(new Vector3(G_RD.GType.VO.Center.X + G_RD.PreCalcPosition.X - G.PreCalcPosition.X,
            G_RD.GType.VO.Center.Y + G_RD.PreCalcPosition.Y - G.PreCalcPosition.Y,
            G_RD.GType.VO.Center.Z + G_RD.PreCalcPosition.Z - G.PreCalcPosition.Z), G_RD.Rays.Front, out intersect);
            // A hit counts only when nearer than the type's length for its axis: zLen for Front
            // and Rear, yLen for Up and Down, xLen for Left and Right.
            if (info & (intersect.Dist < G_RD.GType.zLen))
            {
                // countInterceptionRays is what CheckInterceptions tests to decide whether the
                // pair is stored.
                tmpIT.countInterceptionRays++;
                tmpIT.Front = intersect.Dist;
            }

            // Each Intersect call overwrites intersect, so every distance is read right after its
            // own call.
            info = G.GType.VO.Mesh.Intersect(new Vector3(G_RD.GType.VO.Center.X + G_RD.PreCalcPosition.X - G.PreCalcPosition.X,
            G_RD.GType.VO.Center.Y + G_RD.PreCalcPosition.Y - G.PreCalcPosition.Y,
            G_RD.GType.VO.Center.Z + G_RD.PreCalcPosition.Z - G.PreCalcPosition.Z), G_RD.Rays.Rear, out intersect);
            if (info & (intersect.Dist < G_RD.GType.zLen))
            {
                tmpIT.countInterceptionRays++;
                tmpIT.Rear = intersect.Dist;
            }

            info = G.GType.VO.Mesh.Intersect(new Vector3(G_RD.GType.VO.Center.X + G_RD.PreCalcPosition.X - G.PreCalcPosition.X,
            G_RD.GType.VO.Center.Y + G_RD.PreCalcPosition.Y - G.PreCalcPosition.Y,
            G_RD.GType.VO.Center.Z + G_RD.PreCalcPosition.Z - G.PreCalcPosition.Z), G_RD.Rays.Up, out intersect);
            if (info & (intersect.Dist < G_RD.GType.yLen))
            {
                tmpIT.countInterceptionRays++;
                tmpIT.Up = intersect.Dist;
            }

            info = G.GType.VO.Mesh.Intersect(new Vector3(G_RD.GType.VO.Center.X + G_RD.PreCalcPosition.X - G.PreCalcPosition.X,
            G_RD.GType.VO.Center.Y + G_RD.PreCalcPosition.Y - G.PreCalcPosition.Y,
            G_RD.GType.VO.Center.Z + G_RD.PreCalcPosition.Z - G.PreCalcPosition.Z), G_RD.Rays.Down, out intersect);
            // The Down ray's single result is split: nearer than yLen means standing on ground,
            // farther means ground below while in the air; a distance of exactly yLen sets
            // neither.
            if (info & (intersect.Dist < G_RD.GType.yLen)) // on the ground
            {
                tmpIT.countInterceptionRays++;
                tmpIT.Down = intersect.Dist;
            }
            // info still holds the Down result here, so DownInAir is set only when something lies
            // below at all; with nothing below, no fall is handled.
            if (info & (intersect.Dist > G_RD.GType.yLen)) // in the air -> falling
            {
                tmpIT.countInterceptionRays++;
                tmpIT.DownInAir = intersect.Dist;
            }

            info = G.GType.VO.Mesh.Intersect(new Vector3(G_RD.GType.VO.Center.X + G_RD.PreCalcPosition.X - G.PreCalcPosition.X,
            G_RD.GType.VO.Center.Y + G_RD.PreCalcPosition.Y - G.PreCalcPosition.Y,
            G_RD.GType.VO.Center.Z + G_RD.PreCalcPosition.Z - G.PreCalcPosition.Z), G_RD.Rays.Right, out intersect);
            if (info & (intersect.Dist < G_RD.GType.xLen))
            {
                tmpIT.countInterceptionRays++;
                tmpIT.Right = intersect.Dist;
            }

            info = G.GType.VO.Mesh.Intersect(new Vector3(G_RD.GType.VO.Center.X + G_RD.PreCalcPosition.X - G.PreCalcPosition.X,
            G_RD.GType.VO.Center.Y + G_RD.PreCalcPosition.Y - G.PreCalcPosition.Y,
            G_RD.GType.VO.Center.Z + G_RD.PreCalcPosition.Z - G.PreCalcPosition.Z), G_RD.Rays.Left, out intersect);
            if (info & (intersect.Dist < G_RD.GType.xLen))
            {
                tmpIT.countInterceptionRays++;
                tmpIT.Left = intersect.Dist;
            }

            // Fields of rays that did not hit keep the values InterceptionType starts with.
            return tmpIT;
        }

    }
}
