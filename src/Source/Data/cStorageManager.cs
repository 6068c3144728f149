/*
 * Keeps a ten-entry high-score table and the last reached level in one save file, using a storage
 * device chosen through the Guide for player one's profile. initialization starts the device
 * selector, and the device is picked up later inside GetSavedData or SaveGameData. Until then,
 * reads return the default table and writes do nothing. Every change reads the whole file, edits
 * the string array and rewrites it, on a new background thread that holds this object's monitor.
 * Each of the eleven entries is a "name@number" string: indexes 0 to 9 are scores sorted high to
 * low, and index 10 is the level.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using System.Threading;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace ProjectIsagoras.Source.Data
{
    class cStorageManager
    {
        /// <summary>
        /// Pending selector call from initialization; it is set to null once its device has been
        /// taken.
        /// </summary>
        IAsyncResult result;
        StorageDevice device;

        /// <summary>
        /// Number of strings in the file: N_score score entries followed by the level entry at
        /// index N_score.
        /// </summary>
        private const int N_data = 11;
        private const int N_score = 10;


        /// <summary>
        /// Must run before any load or save can reach a device; the selector result is only polled
        /// through IsCompleted, never waited on.
        /// </summary>
        public void initialization(PlayerIndex index)
        {
            result = Guide.BeginShowStorageDeviceSelector(index, null, null);
        }

        /// <summary>
        /// The read runs on its own thread, so cGameParams.TOP_LEVEL changes only once that thread
        /// finishes; with no save file it becomes -1 from the default table.
        /// </summary>
        public void load_top_level()
        {
            if (!this.CanSaveOrLoadGame())
            {
                return;
            }
            System.Threading.Thread td = new System.Threading.Thread(delegate()
            {
                System.Threading.Monitor.Enter(this);
                string[] data = GetSavedData();
                cGameParams.TOP_LEVEL = int.Parse(data[N_score].Split('@')[1]);
                System.Threading.Monitor.Exit(this);
            });
            td.Start();
        }

        /// <summary>
        /// TOP_LEVEL is set at once on the calling thread, and only the file write is deferred to
        /// the background thread; when the profile can't save, neither happens.
        /// </summary>
        public void save_top_level(int iLevel)
        {
            if (!this.CanSaveOrLoadGame())
            {
                return;
            }
            cGameParams.TOP_LEVEL = iLevel;
            System.Threading.Thread td = new System.Threading.Thread(delegate()
            {
                System.Threading.Monitor.Enter(this);
                string[] data = GetSavedData();
                data[N_score] = "LastAct@" + iLevel;
                SaveGameData(data);
                System.Threading.Monitor.Exit(this);
            });
            td.Start();
        }

        public void save_score(string player, int score)
        {
            if (!this.CanSaveOrLoadGame())
            {
                return;
            }
            // Saves and reads wait for each other, so a second score save while one is pending is
            // kept and no read finds the file half written.
            System.Threading.Thread td = new System.Threading.Thread(delegate()
            {
                System.Threading.Monitor.Enter(this);
                string[] data = GetSavedData();
                int[] scores = new int[N_score];
                for (int i = 0; i < N_score; i++)
                {
                    scores[i] = int.Parse(data[i].Split('@')[1]);
                }

                // Walks up from the lowest score until it meets one strictly greater, then takes
                // the slot below it. Example with the default table and score 5500: 1000 to 5000
                // are not greater, 6000 at index 4 is, so index becomes 5. A tie is placed above
                // the existing equal score.
                bool encontrado = false;
                int index = N_score - 1;
                while (!encontrado && index >= 0)
                {
                    int valor = int.Parse(data[index].Split('@')[1]);
                    if (score < valor)
                    {
                        encontrado = true;
                        index = index + 1;
                    }
                    else
                    {
                        index = index - 1;
                    }
                }
                // The score beat every entry, including the top one, so it goes first.
                if ((!encontrado) && (index < 0))
                {
                    index = 0;
                    encontrado = true;
                }

                // A score below the lowest entry ends with index 10 and is not stored, so the file
                // is left as is.
                if ((encontrado)&&(index >= 0)&&(index < N_score))
                {
                    // Shifts the lower entries down one slot, dropping the old tenth entry; the
                    // level entry at index 10 is never touched.
                    for (int j = N_score - 1; j > index; j--)
                    {
                        data[j] = data[j - 1];
                    }
                    data[index] = player + "@" + score;
                    SaveGameData(data);
                }
                System.Threading.Monitor.Exit(this);
            });
            td.Start();
        }

        /// <summary>
        /// Writes the default table, including level -1, on the calling thread.
        /// </summary>
        public void reset_data()
        {
            this.SaveGameData(this.default_Score());
        }
        /// <summary>
        /// Only the file read holds the monitor, so this blocks until any running save ends;
        /// splitting runs after the monitor is released, on the returned copy.
        /// </summary>
        public void get_score(out string[] names, out int[] scores)
        {
            names = new string[N_score];
            scores = new int[N_score];
            System.Threading.Monitor.Enter(this);
            string[] data = GetSavedData();
            System.Threading.Monitor.Exit(this);
            for (int i = 0; i < N_score; i++)
            {
                string[] dato = data[i].Split('@');
                names[i] = dato[0];
                scores[i] = int.Parse(dato[1]);
            }
        }

        /// <summary>
        /// Eleven entries in the file format: ten scores from high to low, then the level entry at
        /// -1.
        /// </summary>
        private string[] default_Score()
        {
            return new string[] { "Red Falcon@10000", 
                                    "Nova@9000", 
                                    "Blitz@8000", 
                                    "Orion@7000", 
                                    "Vortex@6000",
                                    "Comet Queen@5000",
                                    "Storm the Wild@4000",
                                    "Unit-042@3000",
                                    "Zephyr@2000",
                                    "Generic Pilot@1000",
                                    "LastAct@-1"};
        }

        /// <summary>
        /// Falls back to the default table when the profile can't save, no device is connected yet,
        /// the file is missing, or the file holds fewer than eleven strings.
        /// </summary>
        private string[] GetSavedData()
        {
            if (!this.CanSaveOrLoadGame())
            {
                return this.default_Score();
            }

            // The device is taken lazily, once the selector opened by initialization has
            // completed. The worker threads and get_score hold this object's monitor, so only one of
            // them ends the selector.
            if (result != null && result.IsCompleted)
            {
                device = Guide.EndShowStorageDeviceSelector(result);
                result = null;
            }

            if (device != null && device.IsConnected)
            {
                using (StorageContainer container = device.OpenContainer("Isagoras"))
                {
                    string filename = Path.Combine(container.Path, "GameData.sav");

                    // Check to see whether the save exists.
                    if (!File.Exists(filename))
                        // If not, do nothing.
                        return this.default_Score();

                    string[] data = new string[N_data];
                    // Open the file.
                    using (FileStream stream = new FileStream(filename,
                        FileMode.Open))
                    {
                        using (BinaryReader reader = new BinaryReader(stream))
                        {
                            try
                            {
                                // ReadString matches the length-prefixed strings that BinaryWriter
                                // writes in SaveGameData.
                                for (int i = 0; i < data.Length; i++)
                                {
                                    data[i] = reader.ReadString();
                                }
                            }
                            catch (EndOfStreamException)
                            {
                                data = this.default_Score();
                            }
                        }
                    }

                    return data;
                }
            }
            else
            {
                return this.default_Score();
            }
        }

        private void SaveGameData(string[] data)
        {
            if (!this.CanSaveOrLoadGame())
            {
                return;
            }

            // Same deferred pickup of the selected device as in GetSavedData; while there is no
            // device, the write is dropped.
            if (result != null && result.IsCompleted)
            {
                device = Guide.EndShowStorageDeviceSelector(result);
                result = null;
            }

            if (device != null && device.IsConnected)
            {
                // Open a storage container.
                using (StorageContainer container = device.OpenContainer("Isagoras"))
                {
                    // Get the path of the save game.
                    string filename = Path.Combine(container.Path, "GameData.sav");

                    // FileMode.Create truncates an existing file, so the whole array is rewritten
                    // on each save.
                    using (FileStream stream = new FileStream(filename, FileMode.Create))
                    {
                        using (BinaryWriter writer = new BinaryWriter(stream))
                        {
                            for (int i = 0; i < data.Length; i++)
                            {
                                // Write the data to the file.
                                writer.Write(data[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only player one's profile decides whether the file is used at all.
        /// </summary>
        public bool CanSaveOrLoadGame()
        {
            bool bReturn = this.CanSaveOrLoadGame(cGameParams.player1.player_index);
            return bReturn;
        }

        private bool CanSaveOrLoadGame(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];

            // We don't want to read/write to/from a gamercard if there isn't one.
            if (gamer == null)
                return false;

            // We can't use a "Guest" account because it is shared.
            if (gamer.IsGuest)
                return false;

            return true;
        }

    }
}
