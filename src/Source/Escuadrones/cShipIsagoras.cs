using Microsoft.Xna.Framework;
using ProjectIsagoras.Source.Boss;

namespace ProjectIsagoras.Source.Escuadrones
{
    /// <summary>
    /// One enemy ship of a squadron. The squadron moves it, fires its weapons and removes it once
    /// its life is spent or its last action has run out.
    /// </summary>
    class cShipIsagoras
    {
        /// <summary>
        /// One timed step of the ship: what it does during time seconds. Any part may be null.
        /// </summary>
        public struct cAccionSquadron
        {
            public float time;
            public cMovimiento movimiento;
            public cArmamento armamento;
            public cTransformacion transformacion;
        }

        /// <summary>
        /// Shared mesh of the level; the squadron places it at posicion before drawing.
        /// </summary>
        public cMesh maya;
        public Vector3 posicion;
        /// <summary>
        /// Euler angles in radians, from which M_rotacion is rebuilt when they change.
        /// </summary>
        public Vector3 rotacion;
        public Matrix M_rotacion;
        public Vector3 diffuseColor;
        public int life;
        /// <summary>
        /// A big ship dies with a big explosion.
        /// </summary>
        public bool big;

        public cAccionSquadron[] acciones;
        public int currentAccion;

        /// <summary>
        /// True while the hit flash runs; the squadron then calls update_color_impacto.
        /// </summary>
        public bool enImpacto;
        float currentTimeImpacto;

        public cShipIsagoras()
        {
            // The loader only sets the matrix when the ship has a start rotation.
            M_rotacion = Matrix.Identity;
            diffuseColor = Vector3.One;
            currentAccion = 0;
        }

        /// <summary>
        /// Damage with no author (scenery, ramming, kame): no points for anyone.
        /// </summary>
        public ImpactoProyectil meHanTocado(int poder)
        {
            // A dead ship stays in the list until the squadron's next update; further hits on it
            // are ignored so it does not explode twice.
            if (life <= 0)
            {
                return ImpactoProyectil.NO_IMPACTO;
            }

            life -= poder;

            if (life <= 0)
            {
                if (big)
                {
                    cGameParams.explosionManager.addBigExplosion(ref posicion);
                }
                else
                {
                    cGameParams.explosionManager.addExplosion(ref posicion);
                }
                return ImpactoProyectil.IMPACTO_Y_MUERTE;
            }
            else
            {
                // Starts the hit flash run by update_color_impacto.
                enImpacto = true;
                return ImpactoProyectil.IMPACTO_Y_NO_MUERTE;
            }
        }

        /// <summary>
        /// Damage from a shot of player num_player, who scores the kill.
        /// </summary>
        public ImpactoProyectil meHanTocado(int poder, int num_player)
        {
            ImpactoProyectil impacto = meHanTocado(poder);

            if (impacto == ImpactoProyectil.IMPACTO_Y_MUERTE)
            {
                if (num_player == 1)
                {
                    cGameParams.player1.incrementar_puntos();
                }
                else
                {
                    cGameParams.player2.incrementar_puntos();
                }
            }

            return impacto;
        }

        public void update_color_impacto(float elapsed)
        {
            if (enImpacto)
            {
                currentTimeImpacto += elapsed;
                // Flash lasts 0.5 s: green and blue follow the impact curve, then the ship goes
                // back to its own colour.
                if (currentTimeImpacto < 0.5f)
                {
                    float val = cGameParams.curveManager.update(CurveType.IMPACTO_ENEMIGO, currentTimeImpacto);

                    diffuseColor.Y = val;
                    diffuseColor.Z = val;
                }
                else
                {
                    diffuseColor = Vector3.One;
                    enImpacto = false;
                    currentTimeImpacto = 0;
                }
            }
        }
    }
}
