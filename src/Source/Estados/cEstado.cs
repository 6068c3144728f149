/*
 * Tracks the game's top-level state and applies the side effects of each change: bloom preset,
 * music, pausing or resuming sounds and stopping controller vibration. next follows the fixed flow
 * from INTRO to MENU and from LOADING to PLAYING, while setEstado performs any requested change.
 */
using Microsoft.Xna.Framework.Input;

namespace ProjectIsagoras.Source.Estados
{
    class cEstado
    {
        public GameState estado_actual;
        GameState estado_anterior;


        //modo automático de pruebas de niveles
        public bool modo_prueba_niveles;

        public cEstado()
        {
            estado_actual = GameState.INTRO;
            estado_anterior = estado_actual;
        }

        public void next()
        {
            // MENU and any state not listed have no automatic successor; leaving them needs
            // setEstado.
            switch (estado_actual)
            {
                case GameState.INTRO:
                    setEstado(GameState.MENU);
                    break;
                case GameState.LOADING:
                    setEstado(GameState.PLAYING);
                    cGameParams.estado_partida.setEstado(PlayState.NORMAL);
                    break;
                case GameState.MENU:
                break;
            }
        }

        public void setEstado(GameState estado)
        {
            // Asking for the current state does nothing, so its music and sound changes are not
            // applied again.
            if (estado_actual == estado)
                return;
            switch (estado)
            {
                case GameState.LOADING:
                    cGameParams.bloom.setPresetSetting(1);
                    // Coming from MENU, the menu music is left as it is.
                    if (estado_actual != GameState.MENU)
                    cGameParams.Sounds.PlayMenuMusic();
                    break;
                case GameState.MENU:
                    cGameParams.bloom.setPresetSetting(3);
                    cGameParams.Sounds.PlayMenuMusic();
                    cGameParams.Sounds.PauseAllSounds();
                    if(estado_actual == GameState.PLAYING)
                        cGameParams.estado_menu.setEstado(MenuState.MAIN);
                    GamePad.SetVibration(cGameParams.player1.player_index, 0f,0f);
                    GamePad.SetVibration(cGameParams.player2.player_index, 0f,0f);
                    break;
                case GameState.PLAYING:
                    cGameParams.estado_partida.update_estado();
                    cGameParams.Sounds.PlayLevelMusic();
                    // Leaving LOADING stops the looping kame sound; coming from any other state
                    // resumes the paused sounds.
                    if (estado_actual == GameState.LOADING)
                        cGameParams.Sounds.StopInfSound("kame");
                    else
                    cGameParams.Sounds.ResumeAllSounds();


                    break;


            }
            // Updated after the switch so the cases above can still compare against the state
            // being left.
            estado_anterior = estado_actual;
            estado_actual = estado;
        }
    }
}
