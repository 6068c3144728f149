/*
 * Checks the content-driven values the game depends on: cCurveManager curve values and their loop
 * modes, ship movements that add axis curves to a start point, cTransformacionVueltas turning from
 * an XML element, and how simple and complex collision structures test spheres, rays and planes.
 * Every test except the turns test first calls GameHarness.Start, so cGameParams and the loaded
 * content are in place. The turns test builds its object from inline XML alone. Expected values
 * are worked out by hand from the curve keys and sphere sizes, and Vector3 results are compared
 * within 0.05 units.
 */
using System.Xml;
using Microsoft.Xna.Framework;
using ProjectIsagoras.Source.Boss;
using ProjectIsagoras.Source.Mayas;
using Xunit;

namespace ProjectIsagoras.Tests
{
    /// <summary>Curves and collision volumes, as the game loads them from its content.</summary>
    public class CoreTests
    {
        [Fact]
        public void CurvesFromCurvesXmlFollowTheirKeysAndLoopPastTheLastKey()
        {
            GameHarness.Start();
            cCurveManager curves = cGameParams.curveManager;

            // invulnerabilidad_isagoras: Step keys 0→1, 0.1→0.3, 0.2→1, PostLoop Cycle.
            int blink = CurveType.INVULNERABILIDAD_ISAGORAS;
            Assert.Equal(blink, curves.getCurveType("invulnerabilidad_isagoras"));
            Assert.Equal(1f, curves.update(blink, 0.05f), 3);
            Assert.Equal(0.3f, curves.update(blink, 0.15f), 3);
            // The step curve's keys span 0 to 0.2. Cycle therefore wraps 0.35 to 0.15, which is
            // past key 0.1, giving 0.3. It wraps 0.45 to 0.05, which is past key 0, giving 1.
            Assert.Equal(0.3f, curves.update(blink, 0.35f), 3);
            Assert.Equal(1f, curves.update(blink, 0.45f), 3);

            // oscila_30: -30 at 0, 30 at 1, flat tangents, PostLoop Oscillate (1.25 mirrors 0.75).
            int oscila = curves.getCurveType("oscila_30");
            // With flat tangents the value is -30 + 60·(3t² − 2t³). At 0.25 that is -30 +
            // 60·0.15625 = -20.625, and at the mirrored 0.75 it is -30 + 60·0.84375 = 20.625.
            Assert.Equal(-20.625f, curves.update(oscila, 0.25f), 2);
            Assert.Equal(20.625f, curves.update(oscila, 1.25f), 2);

            // gira_360: 0 at 0, 360 at 4, tangents 360, PostLoop CycleOffset: each cycle adds 360.
            Assert.Equal(540f, curves.update(curves.getCurveType("gira_360"), 6f), 2);

            // speed_bola_2: 600 at 0, 1500 at 1, both loops Constant.
            int speed = curves.getCurveType("speed_bola_2");
            Assert.Equal(600f, curves.update(speed, -1f), 2);
            Assert.Equal(1500f, curves.update(speed, 5f), 2);
        }

        [Fact]
        public void ShipMovementAddsItsAxisCurvesToTheStartAndEndsAfterItsTime()
        {
            GameHarness.Start();
            cCurveManager curves = cGameParams.curveManager;
            // baja_zigzag: X zigzag_x (0, 800 at 1, -800 at 3, 0 at 4, Cycle), Z baja_z (0 to -9000 at 10), time 10.
            int zigzag = curves.getShipMovementType("baja_zigzag");
            Vector3 start = new Vector3(100, 200, 300);

            // At 1 s zigzag_x is at its 800 key, so X becomes 100 + 800. Y has no curve and stays
            // at 200.
            cShipMovementStatus status = curves.update(zigzag, ref start, 1f);
            Assert.Equal(new Vector3(900, 200, 300 - 9000 * 0.028f), status.pos, new Vector3Comparer());
            Assert.False(status.end);

            // 5 s wraps zigzag_x's 4 s cycle back to 1, so X is again 900. baja_z is halfway
            // through its 10 s, at -4500.
            status = curves.update(zigzag, ref start, 5f);
            Assert.Equal(new Vector3(900, 200, 300 - 4500), status.pos, new Vector3Comparer());
            Assert.False(status.end);

            // Past the movement's time of 10 the status reports end. 12 wraps to 0 in the X cycle,
            // giving X = 100, and Z rests at -9000.
            status = curves.update(zigzag, ref start, 12f);
            Assert.Equal(new Vector3(100, 200, 300 - 9000), status.pos, new Vector3Comparer());
            Assert.True(status.end);
        }

        [Fact]
        public void TurnsBackwardsRunAtAnEvenPaceWithinEachTurn()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<transformacionVueltas sentido_rotacion=\"0 -1 0\" tiempoDeVuelta=\"1\" vueltas=\"2\"/>");
            cTransformacionVueltas vueltas = new cTransformacionVueltas();
            vueltas.loadXml(doc.DocumentElement);
            Vector3 rotacion = Vector3.Zero;
            vueltas.update(ref rotacion, 0f);

            // A quarter into the second turn: a turn and a quarter backwards.
            vueltas.update(ref rotacion, 1.25f);
            // At one turn a second, 1.25 s is 1.25 turns, or 1.25·2π = 2.5π. It is negative
            // because the rotation axis is 0 -1 0.
            Assert.Equal(-2.5f * MathHelper.Pi, rotacion.Y, 3);
            // After both 1 s turns the angle stays at 2·2π = 4π rather than growing with time.
            vueltas.update(ref rotacion, 5f);
            Assert.Equal(-4f * MathHelper.Pi, rotacion.Y, 3);
        }

        [Fact]
        public void SimpleStructureOfAMeshHitsSpheresRaysAndOnlyStraddlingPlanes()
        {
            GameHarness.Start();
            cMeshManager meshes = new cMeshManager();
            meshes.loadMeshes(1);
            cEstructuraColision ec = meshes.getMesh("isagoras").EC;
            Assert.IsType<cEstructuraColisionSimple>(ec);
            // The radius is read from the loaded mesh, so every expected distance below follows
            // whatever size its content gives.
            float r = ec.sphere.Radius;
            Vector3 at = new Vector3(1000, 0, 0);

            // Placed r + 5 from the structure's position, a sphere of radius 10 overlaps it by 5.
            // Placed at r + 15, it falls 5 short.
            BoundingSphere touching = new BoundingSphere(at + new Vector3(r + 5, 0, 0), 10);
            BoundingSphere apart = new BoundingSphere(at + new Vector3(r + 15, 0, 0), 10);
            Assert.True(ec.colision(ref at, ref touching));
            Assert.False(ec.colision(ref at, ref apart));

            Ray towards = new Ray(at + new Vector3(0, 0, 1000), Vector3.Forward);
            Ray away = new Ray(at + new Vector3(0, 0, 1000), Vector3.Backward);
            // Vector3.Forward is -Z, so a ray starting 1000 along +Z meets the surface after 1000
            // − r. Backward points to +Z and misses.
            Assert.Equal(1000 - r, ec.colision(ref at, ref towards).Value, 1);
            Assert.Null(ec.colision(ref at, ref away));

            Plane through = new Plane(Vector3.Up, 0);
            // A Plane(normal, d) holds the points where normal·p + d = 0. So d = r + 100 gives y =
            // -(r + 100), below the sphere, and d = -(r + 100) gives a plane above it. Only y = 0
            // crosses the sphere.
            Plane below = new Plane(Vector3.Up, r + 100);
            Plane above = new Plane(Vector3.Up, -(r + 100));
            Assert.True(ec.colision(ref at, ref through));
            Assert.False(ec.colision(ref at, ref below));
            Assert.False(ec.colision(ref at, ref above));
        }

        [Fact]
        public void ComplexStructureHitsOnlyThroughTheSecondarySpheresInsideItsBaseSphere()
        {
            GameHarness.Start();
            // Built as cMeshManager.loadMeshes builds a mesh part's structure from its ECS_MESH_PART.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<ECS_MESH_PART><bs center=\"250 0 0\" radius=\"250\"/><bs center=\"-250 0 0\" radius=\"250\"/></ECS_MESH_PART>");
            cEstructuraColisionCompleja ec = new cEstructuraColisionCompleja(new BoundingSphere(Vector3.Zero, 700));
            ec.loadXML(doc.DocumentElement);
            Vector3 at = new Vector3(0, 0, 2000);

            BoundingSphere inSecondary = new BoundingSphere(at + new Vector3(400, 0, 0), 10);
            // This sphere is 500 from the centre, inside the base radius of 700. It is about 559
            // from each secondary centre, beyond their 250 + 10.
            BoundingSphere onlyInBase = new BoundingSphere(at + new Vector3(0, 0, -500), 10);
            Assert.True(ec.colision(ref at, ref inSecondary));
            Assert.False(ec.colision(ref at, ref onlyInBase));

            // At x = 400 the ray enters the sphere at (250 0 0) at z = 200, 800 from its origin.
            Ray intoSecondary = new Ray(at + new Vector3(400, 0, 1000), Vector3.Forward);
            // At y = 300 the ray passes about 390 from each secondary centre, more than 250,
            // though it is inside the base. At y = 750 it also clears the base radius of 700.
            Ray onlyThroughBase = new Ray(at + new Vector3(0, 300, 1000), Vector3.Forward);
            Ray wide = new Ray(at + new Vector3(0, 750, 1000), Vector3.Forward);
            Assert.Equal(800f, ec.colision(ref at, ref intoSecondary).Value, 1);
            Assert.Null(ec.colision(ref at, ref onlyThroughBase));
            Assert.Null(ec.colision(ref at, ref wide));

            // Unlike the simple structure, a base sphere wholly in front of the plane counts.
            Plane through = new Plane(Vector3.Up, 0);
            // Up with d = 800 is the plane y = -800, under the base sphere's span of -700 to 700.
            // Up with d = -800 is y = 800, over that span.
            Plane below = new Plane(Vector3.Up, 800);
            Plane above = new Plane(Vector3.Up, -800);
            Assert.True(ec.colision(ref at, ref through));
            Assert.True(ec.colision(ref at, ref below));
            Assert.False(ec.colision(ref at, ref above));
        }

        class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
        {
            /// <summary>
            /// Two vectors count as equal when they are under 0.05 apart, which absorbs float error
            /// in the curve sums.
            /// </summary>
            public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.05f; }
            /// <summary>
            /// A constant hash keeps close vectors in the same bucket. A tolerance-based equality
            /// cannot be matched by a hash that depends on the exact values.
            /// </summary>
            public int GetHashCode(Vector3 v) { return 0; }
        }
    }
}
