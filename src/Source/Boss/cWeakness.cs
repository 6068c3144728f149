/*
 * Holds one boss weak spot: a sphere with life points, a tint based on the color it accepts, and a
 * short flash after each hit it survives. Ordinary shots go through meHanTocado, which checks the
 * player's shot color, while beams go through meHaTOcadoUnKame, which ignores color. Both award a
 * point, subtract poder and add an explosion when life reaches zero. update_color_impacto runs the
 * flash, and setColor restores the base tint.
 */
using Microsoft.Xna.Framework;
using ProjectIsagoras.Source.Mayas;
namespace ProjectIsagoras.Source.Boss
{
    ///Boss Weakness
    class cWeakness
    {
        public BoundingSphere sphere;
        public Vector3 posicion_inicial;
        public int vida;
        public cMesh maya;
        float currentTimeImpacto;
        public Vector3 diffuseColor;
        bool enImpacto;
        public ColorDisparo colorDisparo;

        public void render()
        {
            maya.pos = sphere.Center;
            // The draw scale is radius / 100 * 1.8, so radius 50 draws at 0.9.
            maya.render_weakness(ref diffuseColor, sphere.Radius/100f*1.8f);
        }

        // semejante a meHanTocado, pero es para cuando la esfera es de menor tamaño que el kame
        // el daño en este caso lo determina el kame, no el disparo
        // todavia no hacemos colores en los kames

        public bool meHaTOcadoUnKame(int poder, int num_player)
        {
            // Any num_player other than 1 is credited to player 2.
            if (num_player == 1)
            {
                cGameParams.player1.incrementar_puntos();
            }
            else
            {
                cGameParams.player2.incrementar_puntos();
            }

            vida -= poder;

            if (vida <= 0)
            {
                cGameParams.explosionManager.addExplosion(ref sphere.Center);
                // Returns true only when this hit brings life to zero or below.
                return true;
            }
            else
            {
                enImpacto = true;
                return false;
            }
        }
        public void setColor()
        {
            // Colors outside the three cases leave diffuseColor unchanged.
            switch (colorDisparo)
            {
                case ColorDisparo.COLOR_FUSION:
                    diffuseColor.X = 0.7882353f;
                    diffuseColor.Y = 0.8352941f;
                    diffuseColor.Z = 0.8980392f;
                    
                    break;
                case ColorDisparo.COLOR_1:
                    diffuseColor.X = 1f;
                    diffuseColor.Y = 0.99607843f;
                    diffuseColor.Z =  0.011764706f;
                    break;
                case ColorDisparo.COLOR_2:
                    diffuseColor.X = 1;
                    diffuseColor.Y = 0.21568628f;
                    diffuseColor.Z = 0.40784314f;
                    break;

            }
        }
        public bool meHanTocado(int poder, int num_player)
        {
            bool tocada = false;
            if (num_player == 1)
            {
                // A hit counts only if the spot's color matches the player's shot color or the
                // player fires COLOR_FUSION. Otherwise nothing changes and the method returns
                // false.
                tocada = colorDisparo == cGameParams.player1.color_disparo || cGameParams.player1.color_disparo == ColorDisparo.COLOR_FUSION;
            }
            else
            {
                tocada = colorDisparo == cGameParams.player2.color_disparo || cGameParams.player2.color_disparo == ColorDisparo.COLOR_FUSION;
            }

            if (tocada)
            {
                if (num_player == 1)
                {
                    cGameParams.player1.incrementar_puntos();
                }
                else
                {
                    cGameParams.player2.incrementar_puntos();
                }

                vida -= poder;

                if (vida <= 0)
                {
                    cGameParams.explosionManager.addExplosion(ref sphere.Center);
                    return true;
                }
                else
                {
                    enImpacto = true;
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public void update_color_impacto(float elapsed)
        {
            // For 0.5 seconds after a surviving hit, Y and Z follow the IMPACTO_ENEMIGO curve
            // while X stays unchanged; then the base tint returns. A new hit during the flash does
            // not restart the timer.
            if (enImpacto)
            {
                currentTimeImpacto += elapsed;
                if (currentTimeImpacto < 0.5f)
                {
                    float val = cGameParams.curveManager.update(CurveType.IMPACTO_ENEMIGO, currentTimeImpacto);
                    
                    diffuseColor.Y = val;
                    diffuseColor.Z = val;
                }
                else
                {
                    setColor();
                enImpacto = false;
                    currentTimeImpacto = 0;
                }

            }
        }

    }
}
