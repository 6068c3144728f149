/*
 * Holds the current play state and the one before it, and applies each state's side effects on
 * entry through cGameParams: bloom preset, sounds, pad vibration and effect resets. setEstado is
 * the path that records the previous state and runs update_estado. next ends a temporary state,
 * returning BULLET and KAME to NORMAL, and CINEMATIC or GAMEPAD_DISCONNECTED to whatever came
 * before.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectIsagoras;


namespace ProjectIsagoras.Source.Estados
{
    class cEstadoPlaying
    {
        public PlayState estado_actual;
        /// <summary>
        /// Only one step of history is kept: after next returns from CINEMATIC, this holds
        /// CINEMATIC, not the state before it.
        /// </summary>
        private PlayState estado_anterior;
        public DificultadType dificultad;

        public cEstadoPlaying()
        {
            estado_actual = PlayState.NORMAL;
            dificultad = DificultadType.NORMAL;
            estado_anterior = estado_actual;
        }

        public void next()
        {
            switch (estado_actual)
            {
                case PlayState.NORMAL:
                    break;

                case PlayState.BULLET:
                    setEstado(PlayState.NORMAL);
                    break;

                // This path out of KAME stops the looping kame sound that update_estado started.
                case PlayState.KAME:
                    setEstado(PlayState.NORMAL);
                    cGameParams.Sounds.StopInfSound("kame");
                    break;

                // Going back through setEstado reruns the previous state's entry effects; for
                // example, returning to BULLET plays its sound again.
                case PlayState.CINEMATIC:
                    setEstado(estado_anterior);
                    break;

				case PlayState.GAMEPAD_DISCONNECTED:
					setEstado(estado_anterior);
					break;

                case PlayState.GAME_OVER:
                    break;

                case PlayState.END_LEVEL:
                    break;
            }
        }

        public void setEstado(PlayState estado)
        {
            estado_anterior = estado_actual;
            estado_actual = estado;
            update_estado();
        }

        /// <summary>
        /// GAMEPAD_DISCONNECTED has no case here, so entering it changes only the state fields.
        /// </summary>
        public void update_estado()
        {
            switch (estado_actual)
            {
                case PlayState.NORMAL:
                    cGameParams.bloom.setPresetSetting(0);
                    break;

                case PlayState.BULLET:
                    cGameParams.bloom.setPresetSetting(4);
                    cGameParams.Sounds.PlaySound("bullet");
                    break;

                case PlayState.KAME:
                    cGameParams.bloom.setPresetSetting(2);
                    cGameParams.Sounds.PlayInfSound("kame");
                    // Both players' pads stop vibrating when KAME starts.
                    GamePad.SetVibration(cGameParams.player1.player_index, 0, 0);
                    GamePad.SetVibration(cGameParams.player2.player_index, 0, 0);
                    break;

                case PlayState.CINEMATIC:
                    cGameParams.bloom.setPresetSetting(0);
                    cGameParams.explosionManager.reset();
                    cGameParams.chispasImpactoManager.reset();
                    cGameParams.particleManager.reset();
                    break;

                case PlayState.END_LEVEL:
                    cGameParams.Sounds.PauseAllSounds();
                    cGameParams.disparos.reset();
                    GamePad.SetVibration(cGameParams.player1.player_index, 0, 0);
                    GamePad.SetVibration(cGameParams.player2.player_index, 0, 0);
                    break;
                case PlayState.GAME_OVER:
                    break;

            }
        }
    }
}
