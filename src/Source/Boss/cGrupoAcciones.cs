/*
 * Runs a boss's action sequence. The boss has an array of cAccionBoss steps, and each component
 * name has its own array of cAccionComponente steps; each array has a current index that wraps to
 * the start after the last step. The load methods build these arrays from actions keyed by numeric
 * id. initialize hands the first actions to the boss and its components. update advances each
 * sequence when its action runs out, passing the new transformation, movement and weapon into the
 * boss references and component objects. Whenever the boss sequence wraps to its first action,
 * every component sequence restarts from its first action too.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectIsagoras.Source.ParticleSystem;
using System;
using System.Collections.Generic;
namespace ProjectIsagoras.Source.Boss
{
    class cGrupoAcciones
    {

        public int vida_limite; 
        //Arrays de acciones (TODAS LAS ACCIONES)
        private cAccionBoss[] acciones_boss;
        /// <summary>
        /// Keyed by componenteName; update and initialize skip a component with no entry here.
        /// </summary>
        private Dictionary<string, cAccionComponente[]> acciones_componentes;

        //Indices de las acciones
        int iAccionBoss;
        /// <summary>
        /// Current position in each component's array, kept under the same keys as
        /// acciones_componentes.
        /// </summary>
        Dictionary<string, int> iAccionComponente;

        public cGrupoAcciones()
        {
            acciones_componentes = new Dictionary<string, cAccionComponente[]>();

            iAccionComponente = new Dictionary<string, int>();
        }

        //Empieza la siguiente corrutina.
        //SOLO se le pasan componentes(referencias) ya que únicamente se modifican
        //los componentes globales, las acciones son locales para cada boss que use esas acciones
        public void begin(Vector3 rotacion_boss,ref cTransformacion transformacion_boss,
            ref cMovimiento movimiento_boss, ref List<cBossComponente> componentes)
        {
            //Bosses
            var accion = currentAccionBoss();
            // The boss uses the rotation around a point when present, otherwise the rotation about
            // itself.
            if (accion.transformacionRC != null)
                transformacion_boss = accion.transformacionRC;
            else
                transformacion_boss = accion.transformacionSS;
            // The check is needed because, with neither transformation, transformacion_boss is
            // null. The new transformation starts from the rotation the boss has now.
            if (accion.transformacionRC != null || accion.transformacionSS != null)
            transformacion_boss.rotacion_inicial = rotacion_boss;
            movimiento_boss = accion.movimiento;

            // Zero here means the boss sequence has just begun or wrapped around, so every
            // component is put back on its first action and given that action's parts.
            if (iAccionBoss == 0)
            {
                //Componentes, solo se ejecuta en el primer contacto
                for(int i=0; i < componentes.Count; i++)
                {
                    //primero se resetean los indices
                    resetAccionComponente(componentes[i].componenteName);
                    //ahora la accion
                    var accionC = currentAccionComponente(componentes[i].componenteName);
                    componentes[i].TransformacionRC = accionC.transformacionRC;
                    componentes[i].TransformacionSS = accionC.transformacionSS;
                    // Each new component transformation starts from the rotation that component
                    // currently has.
                    if (accionC.transformacionRC != null)
                        componentes[i].TransformacionRC.rotacion_inicial = componentes[i].current_rotacion_RC;
                    if (accionC.transformacionSS != null)
                        componentes[i].TransformacionSS.rotacion_inicial = componentes[i].current_rotacion_SS;
                    componentes[i].Movimiento = accionC.movimiento;
                    componentes[i].Armamento = accionC.armamento;
                }
            }
        }


        //Actualiza la siguiente acción con respecto al tiempo transcurrido
        public void update(Vector3 rotacion_boss, ref cTransformacion transformacion_boss, 
            ref cMovimiento movimiento_boss, ref List<cBossComponente> componentes, float elapsed)
        {
            
            // When the boss action runs out, the old one is reset and the index moves on, wrapping
            // to 0; begin then applies the new action. Its timer was already put back to 0 by
            // update.
            if (!currentAccionBoss().update(elapsed))
            {
               nextAccionBoss();
               begin(rotacion_boss,ref transformacion_boss,ref movimiento_boss,ref  componentes);
            }
            
            //lo mismo para los componentes
            for (int i = 0; i < componentes.Count; i++)
            {
                // Components step apart from the boss and from each other. Each has its own timer
                // and index, and one whose action runs out is switched to its next action at once.
                if (acciones_componentes.ContainsKey(componentes[i].componenteName) && !currentAccionComponente(componentes[i].componenteName).update(elapsed))
                {

                    nextAccionComponente(componentes[i].componenteName);
                    var accionC = currentAccionComponente(componentes[i].componenteName);
                    componentes[i].TransformacionRC = accionC.transformacionRC;
                    componentes[i].TransformacionSS = accionC.transformacionSS;
                    if(accionC.transformacionRC != null)
                        componentes[i].TransformacionRC.rotacion_inicial = componentes[i].current_rotacion_RC;
                    if (accionC.transformacionSS != null)
                        componentes[i].TransformacionSS.rotacion_inicial = componentes[i].current_rotacion_SS;
                    componentes[i].Movimiento = accionC.movimiento;
                    componentes[i].Armamento = accionC.armamento;
                }

            }
        }

        //Inicializa el conjunto de acciones
        public void initialize(ref cTransformacion transformacion_boss, ref cMovimiento movimiento_boss, ref List<cBossComponente> componentes)
        {
            // Unlike begin, the rotation about itself is preferred here, and no starting rotation
            // is set.
            var accion = currentAccionBoss();
            if (accion.transformacionSS != null)
                transformacion_boss = accion.transformacionSS;
            else
                transformacion_boss = accion.transformacionRC;
            movimiento_boss = accion.movimiento;
            for (int i = 0; i < componentes.Count; i++)
            {
                if (acciones_componentes.ContainsKey(componentes[i].componenteName))
                {
                    var accionC = currentAccionComponente(componentes[i].componenteName);
                    // A component keeps its existing transformation when its first action has
                    // none, whereas begin and update overwrite it with null.
                    if (accionC.transformacionRC != null)
                        componentes[i].TransformacionRC = accionC.transformacionRC;
                    if (accionC.transformacionSS != null)
                        componentes[i].TransformacionSS = accionC.transformacionSS;
                    componentes[i].Movimiento = accionC.movimiento;
                    componentes[i].Armamento = accionC.armamento;
                }
            }
        }

        //Comprueba si se puede o no pasar a la siguiente fase(para el avance de los enemigos)
        public bool puedo_avanzar(ref List<cBossComponente> componentes, float elapsed)
        {
            for (int i = 0; i < componentes.Count; i++)
            {
                // Any component whose current action blocks advance stops it. After that, the boss
                // action must allow advance and must be about to run out on the next step. Every
                // component needs an entry in acciones_componentes here.
                if (!currentAccionComponente(componentes[i].componenteName).permite_avance)
                    return false;
            }

            return (currentAccionBoss().permite_avance && currentAccionBoss().caducada(elapsed));
        }

        //Obtener la acción actual
        private cAccionBoss currentAccionBoss()
        {
            // Needs loadAccionesBoss to have run first.
            return acciones_boss[iAccionBoss];
        }
        public void reset()
        {
            // Resets only the current boss action; the index and the component actions are left as
            // they are.
            acciones_boss[iAccionBoss].reset();
        }
        private void nextAccionBoss()
        {
            // The outgoing action is reset before the index moves, so it starts over when the
            // cycle returns to it; with 3 actions the index goes 0, 1, 2, 0.
            acciones_boss[iAccionBoss].reset();
            iAccionBoss++;
            if (iAccionBoss >= acciones_boss.Length)
                iAccionBoss = 0;
        }

        private cAccionComponente currentAccionComponente(string componenteName)
        {
            // Throws KeyNotFoundException when the name has no loaded actions.
            return acciones_componentes[componenteName][iAccionComponente[componenteName]];
        }
        private void resetAccionComponente(string componenteName)
        {
            // Only the index goes back; the action that was current is not reset here.
            iAccionComponente[componenteName] = 0;
        }
        private void nextAccionComponente(string componenteName)
        {
            acciones_componentes[componenteName][iAccionComponente[componenteName]].reset();
            iAccionComponente[componenteName]++;
            if (iAccionComponente[componenteName] >= acciones_componentes[componenteName].Length)
                iAccionComponente[componenteName] = 0;
        }

        //Carga de las acciones del boss
        public void loadAccionesBoss(string[] _ids, Dictionary<int, cAccionBoss> acciones)
        {
            // Each id is parsed with Convert.ToInt32 and looked up in acciones; an id that is not
            // a number or not in the dictionary throws. Each step is a new cAccionBoss holding the
            // same movement and transformation objects as the looked-up action, with its time and
            // advance flag copied.
            acciones_boss = new cAccionBoss[_ids.Length];
            for (int i = 0; i < _ids.Length; i++)
            {
                acciones_boss[i] = new cAccionBoss();
                cAccionBoss accion_global = acciones[Convert.ToInt32(_ids[i])];
                if (accion_global.movimiento != null)
                {
                    acciones_boss[i].movimiento = new cMovimientoCurve();
                    acciones_boss[i].movimiento = accion_global.movimiento;
                }
                if (accion_global.transformacionRC != null)
                {
                    acciones_boss[i].transformacionRC = new cTransformacionVueltas();
                    acciones_boss[i].transformacionRC = accion_global.transformacionRC;
                }
                if (accion_global.transformacionSS != null)
                {
                    acciones_boss[i].transformacionSS = new cTransformacionVueltas();
                    acciones_boss[i].transformacionSS = accion_global.transformacionSS;
                }
                acciones_boss[i].accionTime = accion_global.accionTime;
                acciones_boss[i].permite_avance = accion_global.permite_avance;
            }
            iAccionBoss = 0;
        }

        //Carga de las acciones de los componentes
        public void loadAccionesComponentes(string[] _ids, Dictionary<int, cAccionComponente> acciones, string componenteName)
        {
            // Built the same way as the boss steps, with the weapon object taken over as well.
            cAccionComponente[] comp_acciones = new cAccionComponente[_ids.Length];

            for (int i = 0; i < _ids.Length; i++)
            {
                comp_acciones[i] = new cAccionComponente();
                cAccionComponente auxAccion = acciones[Convert.ToInt32(_ids[i])];
                if (auxAccion.movimiento != null)
                {
                    comp_acciones[i].movimiento = new cMovimientoCurve();
                    comp_acciones[i].movimiento = auxAccion.movimiento;
                }
                if (auxAccion.transformacionRC != null)
                {
                    comp_acciones[i].transformacionRC = new cTransformacionVueltas();
                    comp_acciones[i].transformacionRC = auxAccion.transformacionRC;
                }
                if (auxAccion.transformacionSS != null)
                {
                    comp_acciones[i].transformacionSS = new cTransformacionVueltas();
                    comp_acciones[i].transformacionSS = auxAccion.transformacionSS;
                }
                if (auxAccion.armamento != null)
                {
                    comp_acciones[i].armamento = new cArmamento();
                    comp_acciones[i].armamento = auxAccion.armamento;
                }
                comp_acciones[i].accionTime = auxAccion.accionTime;
                comp_acciones[i].permite_avance = auxAccion.permite_avance;
            }
            acciones_componentes[componenteName] = comp_acciones;
            // Add throws if the same componenteName is loaded twice, even though the array
            // assignment above would simply replace it.
            iAccionComponente.Add(componenteName, 0);
        }

    }
}
