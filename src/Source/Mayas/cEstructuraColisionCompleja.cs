/*
 * Represents one collision volume as a main bounding sphere held by the base class, plus secondary
 * spheres and axis-aligned boxes read from XML as offsets from the mesh position. Most tests first
 * move the main sphere to the mesh position as a broad check. Only when it contains or touches the
 * target are the secondary volumes tried, spheres before boxes in list order, and the first hit
 * ends the test. With no secondary volumes, those tests report no hit even when the main sphere
 * overlaps. Every call overwrites sphere.Center, the inherited type field and the scratch volumes,
 * so calls on one instance must not overlap.
 */
namespace ProjectIsagoras.Source.Mayas
{

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using System.Xml;

    /// <summary>
    /// Secondary sphere as loaded: Center is an offset from the mesh position, not a world
    /// position, and is added to or transformed with that position before each test.
    /// </summary>
    struct SphereAuxiliar
    {
        public Vector3 Center;
        public float Radius;
    };

    /// <summary>
    /// Secondary box as loaded, with Min and Max as offsets from the mesh position; tests only
    /// translate it, so it stays axis-aligned even in the rotated overloads.
    /// </summary>
    struct BoxAuxiliar
    {
        public Vector3 Min;
        public Vector3 Max;
    };

    public class cEstructuraColisionCompleja : cEstructuraColision
    {
        /// <summary>
        /// Secondary spheres from bs elements, kept in file order, which is also the order they are
        /// tested in.
        /// </summary>
        private List<SphereAuxiliar> spheres;
        /// <summary>
        /// Scratch sphere reused for each secondary sphere so tests build no new volumes; its value
        /// means nothing between calls.
        /// </summary>
        private BoundingSphere auxiliarSphere;
        /// <summary>
        /// Secondary boxes from bb elements, tested only after every secondary sphere has missed.
        /// </summary>
        private List<BoxAuxiliar> boxes;
        /// <summary>
        /// Scratch box reused the same way for each secondary box.
        /// </summary>
        private BoundingBox auxiliarBox;


        /// <summary>
        /// The given sphere becomes the main broad-phase sphere through the base constructor; both
        /// lists start empty, so until loadXML runs the narrow tests have nothing to hit.
        /// </summary>
        public cEstructuraColisionCompleja(BoundingSphere sphere)
            : base(sphere)
        {
            this.spheres = new List<SphereAuxiliar>();
            this.boxes = new List<BoxAuxiliar>();
        }

        /// <summary>
        /// Point test. For example, with the mesh at (10,0,5) and a secondary sphere at offset
        /// (0,2,0) with radius 1, the point (10,2.5,5) lies 0.5 from that sphere's world centre
        /// (10,2,5) and hits, provided the main sphere also reaches it.
        /// </summary>
        public override bool colision(ref Vector3 posicionMaya, ref Vector3 posicionToCheck)
        {
            // The main sphere is recentred on every call because its stored centre is whatever the
            // previous call left there.
            this.sphere.Center = posicionMaya;
            this.sphere.Contains(ref posicionToCheck, out this.type);
            
            // Both Contains and Intersects count as reaching the target, so touching counts as
            // well as enclosing.
            if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
            {
                foreach (SphereAuxiliar esferaSecundaria in spheres)
                {
                    // The offset is added component by component into the scratch sphere rather
                    // than building a new sphere.
                    this.auxiliarSphere.Center.X = esferaSecundaria.Center.X + posicionMaya.X;
                    this.auxiliarSphere.Center.Y = esferaSecundaria.Center.Y + posicionMaya.Y;
                    this.auxiliarSphere.Center.Z = esferaSecundaria.Center.Z + posicionMaya.Z;
                    this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                    this.auxiliarSphere.Contains(ref posicionToCheck, out this.type);

                    // The first secondary hit wins, and later volumes are not examined.
                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }

                foreach (BoxAuxiliar volumen in boxes)
                {
                    // Boxes are only translated; Min stays below Max because the same vector is
                    // added to both.
                    this.auxiliarBox.Min = volumen.Min + posicionMaya;
                    this.auxiliarBox.Max = volumen.Max + posicionMaya;
                    
                    this.auxiliarBox.Contains(ref posicionToCheck, out this.type);

                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }
            }

            // Reached when the main sphere misses, or when it reaches the target but no secondary
            // volume does.
            return false;
        }
        

        /// <summary>
        /// The ray test returns a distance along the ray rather than a bool; on a hit the distance
        /// comes from the first secondary volume struck, not from the main sphere.
        /// </summary>
        public override float? colision(ref Vector3 posicionMaya, ref Ray rayToCheck)
        {
            this.sphere.Center = posicionMaya;
            // A null here means the ray misses the main sphere, so the secondary volumes are
            // skipped.
            float? valorRetorno = this.sphere.Intersects(rayToCheck);

            if (valorRetorno.HasValue)
            {
                foreach (SphereAuxiliar esferaSecundaria in spheres)
                {
                    this.auxiliarSphere.Center.X = esferaSecundaria.Center.X + posicionMaya.X;
                    this.auxiliarSphere.Center.Y = esferaSecundaria.Center.Y + posicionMaya.Y;
                    this.auxiliarSphere.Center.Z = esferaSecundaria.Center.Z + posicionMaya.Z;
                    this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                    valorRetorno = this.auxiliarSphere.Intersects(rayToCheck);

                    if (valorRetorno.HasValue)
                        return valorRetorno;
                }

                foreach (BoxAuxiliar volumen in boxes)
                {
                    this.auxiliarBox.Min = volumen.Min + posicionMaya;
                    this.auxiliarBox.Max = volumen.Max + posicionMaya;

                    valorRetorno = this.auxiliarBox.Intersects(rayToCheck);

                    if (valorRetorno.HasValue)
                        return valorRetorno;
                }

                // The ray struck the main sphere but no secondary volume, so the result is no hit.
                return null;
            }

            // Only reached after a main-sphere miss, so this repeats that test and yields null.
            return this.sphere.Intersects(rayToCheck);
        }


        /// <summary>
        /// Box test in the same broad-then-narrow order as the point test, asking whether each
        /// volume contains or intersects the given box.
        /// </summary>
        public override bool colision(ref Vector3 posicionMaya, ref BoundingBox boxToCheck)
        {
            this.sphere.Center = posicionMaya;
            this.sphere.Contains(ref boxToCheck, out this.type);

            if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
            {
                foreach (SphereAuxiliar esferaSecundaria in spheres)
                {
                    this.auxiliarSphere.Center.X = esferaSecundaria.Center.X + posicionMaya.X;
                    this.auxiliarSphere.Center.Y = esferaSecundaria.Center.Y + posicionMaya.Y;
                    this.auxiliarSphere.Center.Z = esferaSecundaria.Center.Z + posicionMaya.Z;
                    this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                    this.auxiliarSphere.Contains(ref boxToCheck, out this.type);

                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }

                foreach (BoxAuxiliar volumen in boxes)
                {
                    this.auxiliarBox.Min = volumen.Min + posicionMaya;
                    this.auxiliarBox.Max = volumen.Max + posicionMaya;
                    
                    this.auxiliarBox.Contains(ref boxToCheck, out this.type);

                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sphere test in the same order; other structures call back into this when they test their
        /// secondary spheres against this one.
        /// </summary>
        public override bool colision(ref Vector3 posicionMaya, ref BoundingSphere esferaToCheck)
        {
            this.sphere.Center = posicionMaya;
            this.sphere.Contains(ref esferaToCheck, out this.type);

            if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
            {
                foreach (SphereAuxiliar esferaSecundaria in spheres)
                {
                    this.auxiliarSphere.Center.X = esferaSecundaria.Center.X + posicionMaya.X;
                    this.auxiliarSphere.Center.Y = esferaSecundaria.Center.Y + posicionMaya.Y;
                    this.auxiliarSphere.Center.Z = esferaSecundaria.Center.Z + posicionMaya.Z;
                    this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                    this.auxiliarSphere.Contains(ref esferaToCheck, out this.type);

                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }

                foreach (BoxAuxiliar volumen in boxes)
                {
                    this.auxiliarBox.Min = volumen.Min + posicionMaya;
                    this.auxiliarBox.Max = volumen.Max + posicionMaya;

                    this.auxiliarBox.Contains(ref esferaToCheck, out this.type);

                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }
            }

            return false;
        }

        #region FUNCIONES_COLISION_ROTADAS
        
        /// <summary>
        /// Rotated box test: secondary sphere offsets are rotated by rotacion before the mesh
        /// position is added, while boxes keep unrotated offsets; the main sphere needs no rotation
        /// because it is centred on the mesh position.
        /// </summary>
        public override bool colision(ref Vector3 posicionMaya, ref BoundingBox boxToCheck, ref Matrix rotacion)
        {
            this.sphere.Center = posicionMaya;
            this.sphere.Contains(ref boxToCheck, out this.type);

            if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
            {
                foreach (SphereAuxiliar esferaSecundaria in spheres)
                {
                    // Any translation held in rotacion is applied here, and posicionMaya is then
                    // added on top of it.
                    Vector3 centroRotado = Vector3.Transform(esferaSecundaria.Center, rotacion);

                    this.auxiliarSphere.Center.X = centroRotado.X + posicionMaya.X;
                    this.auxiliarSphere.Center.Y = centroRotado.Y + posicionMaya.Y;
                    this.auxiliarSphere.Center.Z = centroRotado.Z + posicionMaya.Z;
                    this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                    this.auxiliarSphere.Contains(ref boxToCheck, out this.type);
                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }

                foreach (BoxAuxiliar volumen in boxes)
                {
                    this.auxiliarBox.Min = volumen.Min + posicionMaya;
                    this.auxiliarBox.Max = volumen.Max + posicionMaya;

                    this.auxiliarBox.Contains(ref boxToCheck, out this.type);

                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rotated sphere test; the rotated structure-against-structure overload calls this on the
        /// other structure with the same rotacion.
        /// </summary>
        public override bool colision(ref Vector3 posicionMaya, ref BoundingSphere esferaToCheck, ref Matrix rotacion)
        {
            this.sphere.Center = posicionMaya;
            this.sphere.Contains(ref esferaToCheck, out this.type);

            if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
            {
                foreach (SphereAuxiliar esferaSecundaria in spheres)
                {
                    Vector3 centroRotado = Vector3.Transform(esferaSecundaria.Center, rotacion);

                    this.auxiliarSphere.Center.X = centroRotado.X + posicionMaya.X;
                    this.auxiliarSphere.Center.Y = centroRotado.Y + posicionMaya.Y;
                    this.auxiliarSphere.Center.Z = centroRotado.Z + posicionMaya.Z;
                    this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                    this.auxiliarSphere.Contains(ref esferaToCheck, out this.type);

                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }

                foreach (BoxAuxiliar volumen in boxes)
                {
                    this.auxiliarBox.Min = volumen.Min + posicionMaya;
                    this.auxiliarBox.Max = volumen.Max + posicionMaya;

                    this.auxiliarBox.Contains(ref esferaToCheck, out this.type);

                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }

            }
            return false;
        }
        #endregion

        #region FUNCIONES_COLISION_CON_ESTRUCTURAS

        /// <summary>
        /// Tests this structure's secondary spheres against another structure at posicionEC. The
        /// matrix maps offsets straight to world space, so it must carry the mesh position: a pure
        /// translation by (10,0,5) turns offset (0,2,0) into (10,2,5). There is no main-sphere
        /// check and boxes are not used, so with no secondary spheres the result is false.
        /// </summary>
        public override bool colision(ref cEstructuraColision EC, ref Vector3 posicionEC, ref Matrix transformacion)
        {
            Vector3 vectorAuxiliar;

            foreach (SphereAuxiliar esferaSecundaria in spheres)
            {
                vectorAuxiliar = esferaSecundaria.Center;
                // The offset is copied into a local because Transform takes it by ref, and a
                // foreach iteration variable cannot be passed by ref.
                Vector3.Transform(ref vectorAuxiliar, ref transformacion, out this.auxiliarSphere.Center);
                this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                // EC runs its own test of this sphere at posicionEC, so a complex EC applies its
                // own broad and narrow checks.
                if (EC.colision(ref posicionEC, ref this.auxiliarSphere))
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// Same approach against a plain sphere, which each transformed secondary sphere tests
        /// directly.
        /// </summary>
        public override bool colision(ref BoundingSphere sphereToCheck, ref Matrix transformacion)
        {
            Vector3 vectorAuxiliar;

            foreach (SphereAuxiliar esferaSecundaria in spheres)
            {
                vectorAuxiliar = esferaSecundaria.Center;
                Vector3.Transform(ref vectorAuxiliar, ref transformacion, out this.auxiliarSphere.Center);
                this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                this.auxiliarSphere.Contains(ref sphereToCheck, out this.type);

                if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Box counterpart of the previous method, again using only secondary spheres.
        /// </summary>
        public override bool colision(ref BoundingBox boxToCheck, ref Matrix transformacion)
        {
            Vector3 vectorAuxiliar;

            foreach (SphereAuxiliar esferaSecundaria in spheres)
            {
                vectorAuxiliar = esferaSecundaria.Center;
                Vector3.Transform(ref vectorAuxiliar, ref transformacion, out this.auxiliarSphere.Center);
                this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                this.auxiliarSphere.Contains(ref boxToCheck, out this.type);

                if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Rotated point test, handled like the rotated box test: sphere offsets rotate, boxes only
        /// translate.
        /// </summary>
        public override bool colision(ref Vector3 posicionMaya, ref Vector3 posicionToCheck, ref Matrix rotacion)
        {
            this.sphere.Center = posicionMaya;
            this.sphere.Contains(ref posicionToCheck, out this.type);

            if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
            {
                foreach (SphereAuxiliar esferaSecundaria in spheres)
                {
                    Vector3 centroRotado = Vector3.Transform(esferaSecundaria.Center, rotacion);

                    this.auxiliarSphere.Center.X = centroRotado.X + posicionMaya.X;
                    this.auxiliarSphere.Center.Y = centroRotado.Y + posicionMaya.Y;
                    this.auxiliarSphere.Center.Z = centroRotado.Z + posicionMaya.Z;
                    this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                    this.auxiliarSphere.Contains(ref posicionToCheck, out this.type);

                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }


                foreach (BoxAuxiliar volumen in boxes)
                {
                    this.auxiliarBox.Min = volumen.Min + posicionMaya;
                    this.auxiliarBox.Max = volumen.Max + posicionMaya;

                    this.auxiliarBox.Contains(ref posicionToCheck, out this.type);

                    if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
                        return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Structure-against-structure test without rotation. It writes posicionEC into EC's own
        /// main sphere, so the other structure's stored centre changes as a side effect, and it
        /// uses the two main spheres as the broad check.
        /// </summary>
        public override bool colision(ref Vector3 posicionMaya, ref cEstructuraColision EC, ref Vector3 posicionEC)
        {
            this.sphere.Center = posicionMaya;
            EC.sphere.Center = posicionEC;
            this.sphere.Contains(ref EC.sphere, out this.type);
            
            if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
            {
                foreach (SphereAuxiliar esferaSecundaria in spheres)
                {
                    this.auxiliarSphere.Center.X = esferaSecundaria.Center.X + posicionMaya.X;
                    this.auxiliarSphere.Center.Y = esferaSecundaria.Center.Y + posicionMaya.Y;
                    this.auxiliarSphere.Center.Z = esferaSecundaria.Center.Z + posicionMaya.Z;
                    this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                    // Each secondary volume goes to EC, which decides by its own shape: a
                    // cEstructuraColisionSimple checks its main sphere, while this class checks
                    // its main sphere and then its secondary volumes.
                    if (EC.colision(ref posicionEC, ref this.auxiliarSphere))
                        return true;
                }

                foreach (BoxAuxiliar volumen in boxes)
                {
                    this.auxiliarBox.Min = volumen.Min + posicionMaya;
                    this.auxiliarBox.Max = volumen.Max + posicionMaya;
                    
                    if (EC.colision(ref posicionEC, ref this.auxiliarBox))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rotated counterpart: this structure's sphere offsets are rotated, and the same rotacion
        /// is passed on so a complex EC rotates its own sphere offsets too; boxes go through EC's
        /// unrotated box test.
        /// </summary>
        public override bool colision(ref Vector3 posicionMaya, ref cEstructuraColision EC, ref Vector3 posicionEC, ref Matrix rotacion)
        {
            this.sphere.Center = posicionMaya;
            EC.sphere.Center = posicionEC;
            this.sphere.Contains(ref EC.sphere, out this.type);
            
            if (this.type == ContainmentType.Contains || this.type == ContainmentType.Intersects)
            {
                foreach (SphereAuxiliar esferaSecundaria in spheres)
                {
                    Vector3 centroRotado = Vector3.Transform(esferaSecundaria.Center, rotacion);

                    this.auxiliarSphere.Center.X = centroRotado.X + posicionMaya.X;
                    this.auxiliarSphere.Center.Y = centroRotado.Y + posicionMaya.Y;
                    this.auxiliarSphere.Center.Z = centroRotado.Z + posicionMaya.Z;
                    this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                    if (EC.colision(ref posicionEC, ref this.auxiliarSphere, ref rotacion))
                        return true;
                }

                foreach (BoxAuxiliar volumen in boxes)
                {
                    this.auxiliarBox.Min = volumen.Min + posicionMaya;
                    this.auxiliarBox.Max = volumen.Max + posicionMaya;

                    if (EC.colision(ref posicionEC, ref this.auxiliarBox))
                        return true;
                }
            }

            return false;        
        }

        #endregion

        /// <summary>
        /// The plane test uses only the main sphere; a sphere wholly on the front side counts as a
        /// hit as well as one crossing the plane, while one wholly behind does not.
        /// </summary>
        public override bool colision(ref Vector3 posicionMaya, ref Microsoft.Xna.Framework.Plane plano)
        {
            sphere.Center = posicionMaya;
            PlaneIntersectionType tipo = this.sphere.Intersects(plano);

            return (tipo == PlaneIntersectionType.Intersecting || tipo == PlaneIntersectionType.Front);
        }

        /// <summary>
        /// Appends volumes from bb and bs elements found at any depth under nodo, so calling it
        /// twice doubles the lists. Each vector attribute holds three numbers separated by single
        /// spaces, parsed with cGameParams.floatParser; for example min "-1 0 2" gives (-1,0,2). A
        /// missing or malformed attribute throws during parsing, and volumes already added stay in
        /// the lists.
        /// </summary>
        public void loadXML(XmlElement nodo)
        {
            XmlNodeList nodosHijos;

            nodosHijos = nodo.GetElementsByTagName("bb");

            foreach (XmlElement nodoCuadricula in nodosHijos)
            {
                BoxAuxiliar box;

                string atributo = nodoCuadricula.GetAttribute("min");
                string[] dim = atributo.Split(' ');
                box.Min = new Vector3(float.Parse(dim[0], cGameParams.floatParser), float.Parse(dim[1], cGameParams.floatParser), float.Parse(dim[2], cGameParams.floatParser));

                atributo = nodoCuadricula.GetAttribute("max");
                dim = atributo.Split(' ');
                box.Max = new Vector3(float.Parse(dim[0], cGameParams.floatParser), float.Parse(dim[1], cGameParams.floatParser), float.Parse(dim[2], cGameParams.floatParser));

                this.boxes.Add(box);
            }

            // This only resets the scratch box to its default value; it holds no loaded data.
            if (this.boxes.Count > 0)
                this.auxiliarBox = new BoundingBox();


            nodosHijos = nodo.GetElementsByTagName("bs");

            foreach (XmlElement nodoEsfera in nodosHijos)
            {
                SphereAuxiliar sphere;

                string atributo = nodoEsfera.GetAttribute("center");
                string[] dim = atributo.Split(' ');
                sphere.Center = new Vector3(float.Parse(dim[0], cGameParams.floatParser), float.Parse(dim[1], cGameParams.floatParser), float.Parse(dim[2], cGameParams.floatParser));
                // The radius is a single number, not a triple.
                sphere.Radius = float.Parse(nodoEsfera.GetAttribute("radius"), cGameParams.floatParser);

                this.spheres.Add(sphere);
            }

            if (this.spheres.Count > 0)
                this.auxiliarSphere = new BoundingSphere();
        }

        /// <summary>
        /// Debug drawing: the main sphere is drawn violet at the centre left by the last call that
        /// set it, since this method does not move it; secondary spheres are drawn pink and boxes
        /// with the default box drawing.
        /// </summary>
        public override void render(ref Vector3 posicionMaya)
        {
            cDebugForms.renderBoundingSphere(this.sphere, Color.Violet);

            foreach (SphereAuxiliar esferaSecundaria in spheres)
            {
                this.auxiliarSphere.Center = posicionMaya + esferaSecundaria.Center;
                this.auxiliarSphere.Radius = esferaSecundaria.Radius;
                cDebugForms.renderBoundingSphere(this.auxiliarSphere, Color.Pink);
            }

            foreach (BoxAuxiliar volumen in boxes)
            {
                this.auxiliarBox.Min = volumen.Min + posicionMaya;
                this.auxiliarBox.Max = volumen.Max + posicionMaya;
                cDebugForms.renderBoundingBox(this.auxiliarBox);
            }
        }

        /// <summary>
        /// Same drawing with sphere offsets rotated as in the rotated collision tests; boxes stay
        /// unrotated.
        /// </summary>
        public override void render(ref Vector3 posicionMaya, ref Matrix rotacion)
        {
            cDebugForms.renderBoundingSphere(sphere, Color.Violet);

            foreach (SphereAuxiliar esferaSecundaria in spheres)
            {
                Vector3 centroRotado = Vector3.Transform(esferaSecundaria.Center, rotacion);

                this.auxiliarSphere.Center = posicionMaya + centroRotado;
                this.auxiliarSphere.Radius = esferaSecundaria.Radius;

                cDebugForms.renderBoundingSphere(this.auxiliarSphere, Color.Pink);
            }

            foreach (BoxAuxiliar volumen in boxes)
            {
                this.auxiliarBox.Min = volumen.Min + posicionMaya;
                this.auxiliarBox.Max = volumen.Max + posicionMaya;
                cDebugForms.renderBoundingBox(this.auxiliarBox);
            }
        }

        /// <summary>
        /// Draws with the conventions of the transformation tests: the main sphere at
        /// posicion_maya, and secondary spheres in green at offsets passed through transformacion
        /// alone; boxes are not drawn.
        /// </summary>
        public override void render_transformacion(ref Vector3 posicion_maya, ref Matrix transformacion)
        {
            // The scratch sphere stands in for the main sphere here, so sphere.Center is left
            // untouched.
            this.auxiliarSphere.Center = posicion_maya;
            this.auxiliarSphere.Radius = this.sphere.Radius;
            cDebugForms.renderBoundingSphere(auxiliarSphere, Color.Violet);

            foreach (SphereAuxiliar esferaSecundaria in spheres)
            {
                this.auxiliarSphere.Center = Vector3.Transform(esferaSecundaria.Center, transformacion);
                this.auxiliarSphere.Radius = esferaSecundaria.Radius;
                cDebugForms.renderBoundingSphere(auxiliarSphere, Color.Green);
            }
        }
    }
}
