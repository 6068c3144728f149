/*
 * Drives game audio through XACT: the constructor loads the engine and both banks, and every other
 * method fetches cues from the sound bank by name. Level music follows a cMusicLevel whose state
 * picks one of three cue names; update moves from the opening piece to the body once the opening
 * ends during play, and setBossTheme or setTema switch state directly. Looping sounds are kept by
 * name and caller-owned cues in a list, so pause and resume can reach both. Positional sounds are
 * wrapped in recycled Cue3D records that update re-positions against a camera-following listener
 * before calling AudioEngine.Update. setMusic has to run before PlayLevelMusic, update in play,
 * setBossTheme or setTema, since they read levelMusic and currentLevelSong without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using ProjectIsagoras.Source.ENI;
using ProjectIsagoras.Source.Estados;

namespace ProjectIsagoras
{
    //Clase para gestionar el audio 3D
    class Cue3D
    {
        /// <summary>
        /// Pairs a cue with the position data that aplicar3D copies into the shared emitter.
        /// </summary>
        public Cue Cue;
        public cAudioEmitter Emisor;
    }

    class cMusicLevel
    {
        public MusicLevelState estado;
        public string inicio;
        public string cuerpo;
        public string final;

        /// <summary>
        /// A null inicio moves the state to CUERPO as a side effect, so a level without an opening
        /// starts on its body.
        /// </summary>
        public string currentSong()
        {
            switch (estado)
            {
                case MusicLevelState.INICIO:
                    if (inicio == null)
                    {
                        estado = MusicLevelState.CUERPO;
                        return cuerpo;
                    }
                    else
                        return inicio;
                case MusicLevelState.CUERPO:
                    return cuerpo;
                case MusicLevelState.FINAL:
                    return final;
            }
            // Any state not handled above falls back to the body cue.
            return cuerpo;
        }

    }

    
    class cSoundManager
    {

        AudioEngine audio_engine; //gestor de audio
        WaveBank wave_bank; //gestor de efectos de audio
        SoundBank sound_bank; //gestor de canciones

        Cue menuSong; //musica para el menu principal
        Cue currentLevelSong; //musica del nivel actual

        cMusicLevel levelMusic;

        //gestor de audio3D
        AudioListener listener = new AudioListener();
        /// <summary>
        /// One AudioEmitter reused for every Apply3D call; aplicar3D overwrites its fields first.
        /// </summary>
        AudioEmitter emisor = new AudioEmitter();
        /// <summary>
        /// activeCues are still sounding; free_cues holds wrappers whose cue stopped, reused by
        /// Play3DCue.
        /// </summary>
        List<Cue3D> activeCues;
        Stack<Cue3D> free_cues;

        //Cue para provocar sonidos iniciales de las bombas y los disparos
        Dictionary<String, Cue> cues = new Dictionary<string, Cue>();
        /// <summary>
        /// Filled by callers through addCueToList; used here only for pause and resume.
        /// </summary>
        List<Cue> cues_en_uso = new List<Cue>();
        Cue impacto;


        public cSoundManager()
        {
            audio_engine = new AudioEngine("Content/Audio/audio.xgs");
            wave_bank = new WaveBank(audio_engine, "Content/Audio/Wave Bank.xwb");
            sound_bank = new SoundBank(audio_engine, "Content/Audio/Sound Bank.xsb");

            //inicializar variables de audio3D
            activeCues = new List<Cue3D>();
            free_cues = new Stack<Cue3D>();

            // Fetched up front so the music methods can query its state without a null check.
            menuSong = sound_bank.GetCue("Belladona");   //Cancion de prueba
        }

        //Reproducir la musica del nivel
        public void PlayLevelMusic()
        {
            if(menuSong.IsPaused || menuSong.IsPlaying)
                menuSong.Stop(AudioStopOptions.Immediate);

            // PlayMenuMusic pauses the level song, so returning from the menu resumes it;
            // otherwise the music restarts from the opening.
            if (currentLevelSong.IsPaused)
            {
                currentLevelSong.Resume();
            }
            else
            {
                // Set before currentSong so it returns inicio, or cuerpo when there is none.
                levelMusic.estado = MusicLevelState.INICIO;
                currentLevelSong = sound_bank.GetCue(levelMusic.currentSong());
                currentLevelSong.Play();
            }
        }

        public void PlayMenuMusic()
        {
            if (currentLevelSong != null && currentLevelSong.IsPlaying)
            {
                currentLevelSong.Pause();
            }

            // A stopped XACT cue cannot be replayed, so a fresh one is fetched.
            if (menuSong.IsStopped)
            {
                menuSong = sound_bank.GetCue("Belladona");
            }

            menuSong.Play();
        }

        //Reproducir un sonido
        public void PlaySound(String sound)
        {
            // PlayCue keeps no handle, so these sounds cannot be paused or stopped later.
            sound_bank.PlayCue(sound);
        }

        /// <summary>
        /// Returns an unplayed cue owned by the caller; addCueToList lets pause and resume reach
        /// it.
        /// </summary>
        public Cue getNewCue(String sound)
        {
            return sound_bank.GetCue(sound);
        }

        public void addCueToList(ref Cue c)
        {
            cues_en_uso.Add(c);
        }

        public void removeCueFromList(ref Cue c)
        {
            cues_en_uso.Remove(c);
        }

        /// <summary>
        /// Keeps one cue per name so the sound can be started, paused and stopped by name; a cue
        /// not playing is played, one reported playing and paused is resumed.
        /// </summary>
        public void PlayInfSound(string sound)
        {
            if(!cues.ContainsKey(sound))
            {
                cues[sound] = sound_bank.GetCue(sound);
            }
            
            if(!cues[sound].IsPlaying)
                cues[sound].Play();
            else
            {
                if (cues[sound].IsPaused)
                    cues[sound].Resume();
            }
            
        }

        public void StopInfSound(string sound)
        {
            if (cues.ContainsKey(sound))
            {
                if (!cues[sound].IsStopped)
                {
                    cues[sound].Stop(AudioStopOptions.Immediate);
                    // Dropping the entry makes the next PlayInfSound fetch a new cue instead of a
                    // stopped one.
                    cues.Remove(sound);
                }
            }
        }

        public void PauseInfSound(string sound)
        {
            if (cues.ContainsKey(sound))
            {
                if (!cues[sound].IsPaused)
                    cues[sound].Pause();
            }
        }

        //pausar todos los sonidos
        public void PauseAllSounds()
        {
            // Music and 3D cues are not paused here.
            foreach (var pair in cues)
            {
                pair.Value.Pause();
            }

            foreach (Cue p in cues_en_uso)
            {
                p.Pause();
            }
        }

        //reanudar los sonidos pausados
        public void ResumeAllSounds()
        {
            foreach (var pair in cues)
            {
                pair.Value.Resume();
            }

            foreach (Cue p in cues_en_uso)
            {
                p.Resume();
            }
        }

        public void load()
        {
            impacto = sound_bank.GetCue("impacto");
        }

        public void setMusic(cMusicLevel music)
        {
            levelMusic = music;
            // Fetched without playing so currentLevelSong is not null; PlayLevelMusic later
            // resumes it or replaces it.
            currentLevelSong = sound_bank.GetCue(levelMusic.currentSong());
        }

        public void loadXML()
        {
        }

        /// <summary>
        /// Takes a recycled wrapper when one exists, builds an emitter fixed at posicion with zero
        /// velocity, applies 3D before Play so the cue starts positioned, and tracks it so update
        /// keeps positioning and recycles it.
        /// </summary>
        public Cue Play3DCue(string sonido, ref Vector3 posicion)
        {
            Cue3D neocue3d;
            if (free_cues.Count > 0)
            {
                neocue3d = free_cues.Pop();
            }
            else
            {
                neocue3d = new Cue3D();
            }

            neocue3d.Emisor = new cAudioEmitter();
            neocue3d.Emisor.posicion = posicion;
            neocue3d.Emisor.forward = Vector3.Forward;
            neocue3d.Emisor.up = Vector3.Up;
            neocue3d.Emisor.velocity = Vector3.Zero;
            neocue3d.Cue = sound_bank.GetCue(sonido);
            this.aplicar3D(neocue3d);
            neocue3d.Cue.Play();
            this.activeCues.Add(neocue3d);
            return neocue3d.Cue;
        }

        /// <summary>
        /// Same as the other overload, but uses the caller's emitter data instead of building one.
        /// </summary>
        public Cue Play3DCue(string sonido, cAudioEmitter emisor)
        {
            Cue3D neocue3d;
            if (free_cues.Count > 0)
            {
                neocue3d = free_cues.Pop();
            }
            else
            {
                neocue3d = new Cue3D();
            }

            neocue3d.Emisor = emisor;
            neocue3d.Cue = sound_bank.GetCue(sonido);
            this.aplicar3D(neocue3d);
            neocue3d.Cue.Play();
            this.activeCues.Add(neocue3d);
            return neocue3d.Cue;
        }

        private void aplicar3D(Cue3D cue3d)
        {
            this.emisor.Position = cue3d.Emisor.posicion;
            this.emisor.Up = cue3d.Emisor.up;
            this.emisor.Forward = cue3d.Emisor.forward;
            this.emisor.Velocity = cue3d.Emisor.velocity;
            // The listener used is wherever update last placed it.
            cue3d.Cue.Apply3D(this.listener, this.emisor);
        }

        public void update()
        {
            // Index loop because stopped entries are removed in place; i advances only when
            // nothing was removed. With [A stopped, B playing], A is disposed and pushed to
            // free_cues, B moves to index 0 and is checked next.
            int i = 0;
            while (i < activeCues.Count)
            {
                Cue3D cue3d = this.activeCues[i];
                if (cue3d.Cue.IsStopped)
                {
                    cue3d.Cue.Dispose();
                    free_cues.Push(cue3d);
                    activeCues.RemoveAt(i);
                }
                else
                {
                    // Cues are re-applied before the listener is moved below, so they use the
                    // listener from the previous call.
                    this.aplicar3D(cue3d);
                    ++i;
                }
            }

            cCamera camara = cGameParams.camera;
            this.listener.Position = camara.posicion;
            this.listener.Forward = camara.direction;
            this.listener.Up = Vector3.Up;
            this.listener.Velocity = camara.velocity;

            //Cambios de cancion
            if (cGameParams.estado_juego.estado_actual == GameState.PLAYING)
            {
                if (levelMusic.estado == MusicLevelState.INICIO)
                {
                    // Only the opening-to-body step is automatic; IsStopping also counts, so the
                    // body starts while the opening fades out.
                    if (currentLevelSong.IsStopping || currentLevelSong.IsStopped) //si la cancion actual ha terminado
                    {
                        levelMusic.estado = MusicLevelState.CUERPO;
                        //reproducir la siguiente cancion
                        currentLevelSong = sound_bank.GetCue(levelMusic.cuerpo);
                        currentLevelSong.Play();
                    }
                }
            }


            // Called last so the cue and listener changes above take effect this frame.
            audio_engine.Update();
        }

        public void setBossTheme()
        {
            if (currentLevelSong != null && currentLevelSong.IsPlaying)
            {
                // AsAuthored lets the current song end with its authored release before the final
                // cue takes over.
                currentLevelSong.Stop(AudioStopOptions.AsAuthored);
            }
            levelMusic.estado = MusicLevelState.FINAL;
            currentLevelSong = sound_bank.GetCue(levelMusic.final);
            currentLevelSong.Play();
        }

        /// <summary>
        /// Unlike setBossTheme, stops at once and goes through currentSong, so INICIO on a level
        /// without an opening plays the body and leaves the state at CUERPO.
        /// </summary>
        public void setTema(MusicLevelState estado)
        {
            levelMusic.estado = estado;
            currentLevelSong.Stop(AudioStopOptions.Immediate);
            currentLevelSong = sound_bank.GetCue(levelMusic.currentSong());
            currentLevelSong.Play();
        }
    }
}
