/*
 * Deletes the vehicles that Traffic spawns, which it finds by the blip colour 88 that Traffic
 * gives them. On every tick it scans all vehicles in the world and deletes a marked one, with its
 * driver and passengers, once the car is far enough from the player. When the script is aborted it
 * deletes the marked vehicles at any distance, but leaves the player's own character alone.
 */
using System;
using System.Windows.Forms;

using GTA;
using GTA.Native;
using GTA.Math;
using Microsoft.VisualBasic.CompilerServices;

namespace DLCTraffic
{
    public class Remover : Script
    {
        public static Vehicle[] AllVeh;

        public Remover()
        {
            Tick += new EventHandler(OnTick);
            Aborted += (a, e) => OnAborted();
        }

        public void OnTick(object sender, EventArgs e)
        {
            AllVeh = World.GetAllVehicles();
            foreach (Vehicle Veh in AllVeh)
            {
                // Traffic's LoadSettings fills the static SpawnDistance. With the default of 100
                // the cutoff is 400 units, so cars spawned around 100 units away can drive for a
                // while before they go.
                if (Veh.CurrentBlip.Color == (BlipColor)88 && Veh.Position.DistanceTo(Game.Player.Character.Position) > (Traffic.SpawnDistance * 4))
                {
                    if (Traffic.Notify == 1)
                        UI.Notify(Veh.FriendlyName + " De-spawned.");
                    Veh.Driver.Delete();
                    foreach (Ped Ps in Veh.Passengers)
                    {
                        Ps.Delete();
                    }
                    Veh.Delete();
                }
            }
        }

        public void OnAborted()
        {
            try
            {
                // This pass ignores distance, so no spawned car is left in the world after the
                // script ends.
                AllVeh = World.GetAllVehicles();
                foreach (Vehicle Veh in AllVeh)
                {
                    if (Veh.CurrentBlip.Color == (BlipColor)88)
                    {
                        // The player may be riding in the car; only the peds that Traffic seated
                        // are deleted.
                        if (Veh.Driver != Game.Player.Character)
                            Veh.Driver.Delete();
                        foreach (Ped Ps in Veh.Passengers)
                        {
                            if (Ps != Game.Player.Character)
                                Ps.Delete();
                        }
                        Veh.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is recorded and cleared at once, so it is ignored. Because the loop
                // sits inside the try, the rest of that pass is skipped.
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }
    }
}
