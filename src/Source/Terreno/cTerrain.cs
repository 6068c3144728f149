/*
 * One scrolling terrain tile: a mesh name, a position, and an axis-aligned box that moves with it,
 * with width ancho along X and depth alto along Z. The box is used for camera visibility checks,
 * including checks one tile ahead of or behind it along Z, and for six reference points on its
 * edges. A tile built from a dimension is empty (vacio): it has a wide box but draws nothing.
 * updateScroll moves the tile and its box together toward -Z.
 */
using System;
using Microsoft.Xna.Framework;

namespace ProjectIsagoras.Source.Terreno
{
    class cTerrain
    {
        public string meshName;
        public float ancho;
        public float alto;
        private Vector3 position;
        private BoundingBox box;

        public cTerrain()
        {
            position = new Vector3();
            vacio = false;
            rotado = false;
        }

        public cTerrain(string mesh_name)
        {
            meshName = mesh_name;
            position = new Vector3();
            // Size comes from the shared mesh's box, so the mesh must already be loaded in
            // mManager.
            box = cGameParams.mManager.getMesh(meshName).getBoundingBox();
            ancho = (box.Max.X - box.Min.X);
            alto = (box.Max.Z - box.Min.Z);
            vacio = false;
            rotado = false;
        }

        /// <summary>
        /// Empty tile: 20000 wide in X, 200 high in Y and dimension deep in Z, centered on the
        /// origin; position stays zero and no mesh name is set.
        /// </summary>
        public cTerrain(float dimension)
        {
            box = new BoundingBox();
            box.Min = new Vector3(-10000, -100, -dimension / 2);
            box.Max = new Vector3(10000, 100, dimension / 2);
            vacio = true;
            rotado = false;
        }

        public float Altura
        {
            set
            {
                // Sets position.Y to -value and moves the box by the same amount; for example, Y 0
                // and value 50 give dif -50, so Y becomes -50.
                float dif = -value - position.Y;

                box.Max.Y = box.Max.Y + dif;
                box.Min.Y = box.Min.Y + dif;
                position.Y = position.Y + dif;
            }
        }

        public Vector3 Posicion
        {
            get
            {
                return position;
            }
            set
            {
                // The box is shifted by the new value, not by the change, so box and position
                // agree only when this is set from a zero position.
                this.box.Max += value;
                this.box.Min += value;
                position = value;
            }
        }

        public BoundingBox Box
        {
            get
            {
                return box;
            }
            set
            {
                // Width and depth follow the new box; position is not changed.
                box = value;
                ancho = (box.Max.X - box.Min.X);
                alto = (box.Max.Z - box.Min.Z);
            }
        }

        public Vector3 getRefUpPoint()
        {
            // Middle of the +Z edge; the R and L variants take the -X and +X corners of that edge,
            // and the Down family uses the -Z edge.
            Vector3 point = new Vector3((position.X), (position.Y), position.Z + this.alto / 2);
            return point;
        }

        public Vector3 getRefUpPointR()
        {
            Vector3 point = new Vector3((position.X - this.ancho / 2), (position.Y), position.Z + this.alto / 2);
            return point;
        }

        public Vector3 getRefUpPointL()
        {
            Vector3 point = new Vector3((position.X + this.ancho / 2), (position.Y), position.Z + this.alto / 2);
            return point;
        }

        public Vector3 getRefDownPoint()
        {
            Vector3 point = new Vector3((position.X), (position.Y), position.Z - this.alto / 2);
            return point;
        }

        public Vector3 getRefDownPointR()
        {
            Vector3 point = new Vector3((position.X - this.ancho / 2), (position.Y), position.Z - this.alto / 2);
            return point;
        }

         public Vector3 getRefDownPointL()
        {
            Vector3 point = new Vector3((position.X + this.ancho / 2), (position.Y), position.Z - this.alto / 2);
            return point;
        }

        public bool vacio;
        public bool rotado;
        public void render()
        {
            if (!vacio)
            {
                // The mesh is shared by name, so its position is set before every draw.
                cGameParams.mManager.getMesh(this.meshName).pos = position;

                if (!rotado)
                {
                    cGameParams.mManager.getMesh(this.meshName).render();
                }
                else
                {
                    // Rotated tiles pass π as the second angle.
                    cGameParams.mManager.getMesh(this.meshName).render(0, (float)Math.PI, 0);
                }
            }
        }

        public void updateScroll(float avance)
        {
            //Actualizo Box
            position.Z -= avance;
            box.Max.Z -= avance;
            box.Min.Z -= avance;
        }

        public bool isUpVisible(){
        
            BoundingBox box = new BoundingBox();
            // Tests the slot one tile depth further along +Z, that is, whether a tile placed after
            // this one would be seen.
            box.Min = this.box.Min + new Vector3(0, 0, this.alto);
            box.Max = this.box.Max + new Vector3(0, 0, this.alto);

            return cGameParams.camera.isVisible(ref box); 
        }

        public bool isDownVisible()
        {

            BoundingBox box = new BoundingBox();
            // Same test for the slot one tile depth back along -Z.
            box.Min = this.box.Min - new Vector3(0, 0, this.alto);
            box.Max = this.box.Max - new Vector3(0, 0,  this.alto);

            return cGameParams.camera.isVisible(ref box); 
        
        }

        public bool isVisible()
        {
            return cGameParams.camera.isVisible(ref box);
        
        }
    }
}
