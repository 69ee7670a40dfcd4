/*
 * Spawns a random vehicle from a list of names near the player at a fixed interval and gives it an
 * AI driver who cruises. The constructor reads the names from scripts\DLCTraffic.txt and the
 * options from scripts\DLCTraffic.ini. Each tick waits WaitTime seconds and skips spawning in four
 * named zones. Otherwise it creates the car on a street, paints it, sometimes fully upgrades it
 * and adds a passenger, and gives it a blip. The blip colour 88 is the marker Remover uses, and
 * Remover also reads the static SpawnDistance and Notify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

using GTA;
using GTA.Native;
using GTA.Math;
using Microsoft.VisualBasic.CompilerServices;

namespace DLCTraffic
{
    public class Traffic : Script
    {
        /// <summary>
        /// Filled once by LoadVehicles. Each tick picks a name from it at random.
        /// </summary>
        public static List<string> Vehicles = new List<string>();
        /// <summary>
        /// Overwritten on every spawn, so it only refers to the most recent car.
        /// </summary>
        public static Vehicle DLCVehicle;
        public static Ped DLCVehicleDriver;
        public static Ped DLCVehiclePassenger;

        public static Random DLCVehicleRandom;
        public static Random ColorRandom;
        public static Random ModRandom;

        public string VehicleListFileName;
        public StreamReader StreamReader;
        public string line;

        public string[] ReadResult;
        public int WaitTime;
        public int CruiseSpeed;
        /// <summary>
        /// Static so that Remover can use it. It is the radius for spawning here, and four times it
        /// is the despawn distance there.
        /// </summary>
        public static int SpawnDistance = 100;
        public int DriveStyle;
        /// <summary>
        /// A value of 1 shows spawn and despawn notifications, and any other value hides them.
        /// Remover reads it too.
        /// </summary>
        public static int Notify = 1;
        /// <summary>
        /// Any value other than 1 still adds the blip but makes it fully transparent, so Remover
        /// can still find the car by its colour.
        /// </summary>
        public int ModBlip;

        public Traffic()
        {
            Tick += new EventHandler(OnTick);

            VehicleListFileName = @"scripts\DLCTraffic.txt";
            // If the list file is missing, the StreamReader constructor throws, so the script
            // cannot be constructed.
            StreamReader = new StreamReader(VehicleListFileName);

            // These match the fallbacks in LoadSettings, which overwrites them right after.
            WaitTime = 30;
            CruiseSpeed = 60;
            DriveStyle = 786603;
            ModBlip = 1;

            // LoadVehicles must run first: it reads from and closes the reader opened above.
            LoadVehicles();
            LoadSettings();
        }

        /// <summary>
        /// Reads the list file line by line and splits each line on commas, so names can be one per
        /// line or several per line. Empty pieces are skipped and the others are trimmed. For
        /// example, "alpha,beta," adds alpha and beta and drops the trailing empty piece.
        /// </summary>
        public void LoadVehicles()
        {
            line = StreamReader.ReadLine();

            while (line != null)
            {
                line = line.Trim();
                ReadResult = line.Split(',');

                for (int i = 0; i <= ReadResult.Length - 1; i++)
                    if (ReadResult[i].Length > 0)
                        Vehicles.Add(ReadResult[i].Trim());

                line = StreamReader.ReadLine();
            }

            StreamReader.Close();
        }

        public void LoadSettings()
        {
            // Any key missing from the ini falls back to the default given in each call below.
            ScriptSettings Settings = GTA.ScriptSettings.Load(@"scripts\DLCTraffic.ini");

            WaitTime = Settings.GetValue<int>("SETTINGS", "WaitTime", 30);
            CruiseSpeed = Settings.GetValue<int>("SETTINGS", "CruiseSpeed", 60);
            SpawnDistance = Settings.GetValue<int>("SETTINGS", "SpawnDistance", 100);
            // The ini key is DrivingStyle and the value is handed unchanged to CruiseWithVehicle.
            // For ModBlip the key is ShowBlip.
            DriveStyle = Settings.GetValue<int>("SETTINGS", "DrivingStyle", 786603);
            Notify = Settings.GetValue<int>("SETTINGS", "Notify", 1);
            ModBlip = Settings.GetValue<int>("SETTINGS", "ShowBlip", 1);
        }

        public void OnTick(object sender, EventArgs e)
        {
            try
            {
                string Zone = GetPlayerZone();
                // The comparison is binary because TextCompare is false, so the zone code must
                // match in case as well as in text.
                if (Operators.CompareString(Zone, "AIRP", false) != 0
                && Operators.CompareString(Zone, "JAIL", false) != 0
                && Operators.CompareString(Zone, "ARMYB", false) != 0
                && Operators.CompareString(Zone, "OCEANA", false) != 0)
                {
                    // WaitTime is in seconds: the default of 30 becomes a 30000 ms wait inside
                    // this tick, which sets the spawn interval.
                    Script.Wait(WaitTime * 1000);

                    DLCVehicleRandom = new Random();
                    // Next's upper bound is exclusive, so any index in the list can be picked.
                    // With an empty list, Next returns 0, the index throws, and the catch below
                    // swallows it, so nothing spawns.
                    string VehicleName = Vehicles[DLCVehicleRandom.Next(0, Vehicles.Count)];
                    // A point around the player at SpawnDistance is moved to the nearest street
                    // position, so the car appears on a road.
                    DLCVehicle = World.CreateVehicle(VehicleName, World.GetNextPositionOnStreet(Game.Player.Character.Position.Around(SpawnDistance)));

                    DLCVehicle.EngineRunning = true;
                    DLCVehicle.IsPersistent = false;

                    PaintVehicle(DLCVehicle);

                    ModRandom = new Random();
                    // Next(0, 100) yields 0 to 99. The 21 values from 0 to 20 make about a 21%
                    // chance of a full upgrade.
                    int UpgradeRoll = ModRandom.Next(0, 100);
                    if (UpgradeRoll >= 0 && UpgradeRoll <= 20)
                        FullyUpgradeVehicle(DLCVehicle);

                    // The driver must exist before the Driver lookup below, or the cruise task
                    // would have no ped.
                    DLCVehicle.CreateRandomPedOnSeat(VehicleSeat.Driver);

                    int PassengerRoll = ModRandom.Next(0, 100);
                    // The 51 values from 0 to 50 give about a 51% chance of a front passenger.
                    if (PassengerRoll >= 0 && PassengerRoll <= 50)
                        DLCVehicle.CreateRandomPedOnSeat(VehicleSeat.Passenger);

                    DLCVehicleDriver = DLCVehicle.Driver;
                    DLCVehicleDriver.Task.CruiseWithVehicle(DLCVehicleDriver.CurrentVehicle, CruiseSpeed, DriveStyle);

                    // The blip is always added, whatever ShowBlip says, because its colour is how
                    // Remover finds the car.
                    DLCVehicle.AddBlip();
                    if (ModBlip == 1)
                        DLCVehicle.CurrentBlip.Alpha = 255;
                    else
                        DLCVehicle.CurrentBlip.Alpha = 0;
                    DLCVehicle.CurrentBlip.Color = (BlipColor)88;
                    DLCVehicle.CurrentBlip.Name = DLCVehicle.FriendlyName;

                    if (Traffic.Notify == 1)
                        UI.Notify(DLCVehicle.FriendlyName + " Spawned.");
                }
                else
                {
                    // Outside the spawn zones the tick still waits the same interval, so the zone
                    // check runs again at that rate.
                    Script.Wait(WaitTime * 1000);
                }
            }
            catch (Exception ex)
            {
                // An exception is recorded and cleared at once, so a failed spawn only skips that
                // tick.
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Gives the car random colours. Primary and secondary always match, so the body shows one
        /// colour.
        /// </summary>
        public void PaintVehicle(Vehicle Veh)
        {
            ColorRandom = new Random();
            // Next(0, 160) yields colour indices 0 to 159.
            Veh.PrimaryColor = (VehicleColor)ColorRandom.Next(0, 160);
            Veh.SecondaryColor = Veh.PrimaryColor;
            Veh.PearlescentColor = (VehicleColor)ColorRandom.Next(0, 160);
            Veh.DashboardColor = (VehicleColor)ColorRandom.Next(0, 160);
            Veh.TrimColor = (VehicleColor)ColorRandom.Next(0, 160);
            Veh.RimColor = (VehicleColor)ColorRandom.Next(0, 160);
        }

        /// <summary>
        /// Sets each listed mod slot to its last option and turns on neon and a black window tint.
        /// </summary>
        public void FullyUpgradeVehicle(Vehicle Veh)
        {
            // The mod kit is installed first so the SetMod calls below take effect.
            Veh.InstallModKit();

            // GetModCount minus 1 is the last option. A slot with 5 options gets index 4, and a
            // slot with no options gets -1.
            Veh.SetMod(VehicleMod.Aerials, (Veh.GetModCount(VehicleMod.Aerials) - 1), true);
            Veh.SetMod(VehicleMod.AirFilter, (Veh.GetModCount(VehicleMod.AirFilter) - 1), true);
            Veh.SetMod(VehicleMod.ArchCover, (Veh.GetModCount(VehicleMod.ArchCover) - 1), true);
            Veh.SetMod(VehicleMod.Armor, (Veh.GetModCount(VehicleMod.Armor) - 1), true);
            Veh.SetMod(VehicleMod.BackWheels, (Veh.GetModCount(VehicleMod.BackWheels) - 1), true);
            Veh.SetMod(VehicleMod.Brakes, (Veh.GetModCount(VehicleMod.Brakes) - 1), true);
            Veh.SetMod(VehicleMod.ColumnShifterLevers, (Veh.GetModCount(VehicleMod.ColumnShifterLevers) - 1), true);
            Veh.SetMod(VehicleMod.Dashboard, (Veh.GetModCount(VehicleMod.Dashboard) - 1), true);
            Veh.SetMod(VehicleMod.DialDesign, (Veh.GetModCount(VehicleMod.DialDesign) - 1), true);
            Veh.SetMod(VehicleMod.DoorSpeakers, (Veh.GetModCount(VehicleMod.DoorSpeakers) - 1), true);
            Veh.SetMod(VehicleMod.Engine, (Veh.GetModCount(VehicleMod.Engine) - 1), true);
            Veh.SetMod(VehicleMod.EngineBlock, (Veh.GetModCount(VehicleMod.EngineBlock) - 1), true);
            Veh.SetMod(VehicleMod.Exhaust, (Veh.GetModCount(VehicleMod.Exhaust) - 1), true);
            Veh.SetMod(VehicleMod.Fender, (Veh.GetModCount(VehicleMod.Fender) - 1), true);
            Veh.SetMod(VehicleMod.Frame, (Veh.GetModCount(VehicleMod.Frame) - 1), true);
            Veh.SetMod(VehicleMod.FrontBumper, (Veh.GetModCount(VehicleMod.FrontBumper) - 1), true);
            Veh.SetMod(VehicleMod.FrontWheels, (Veh.GetModCount(VehicleMod.FrontWheels) - 1), true);
            Veh.SetMod(VehicleMod.Grille, (Veh.GetModCount(VehicleMod.Grille) - 1), true);
            Veh.SetMod(VehicleMod.Hood, (Veh.GetModCount(VehicleMod.Hood) - 1), true);
            Veh.SetMod(VehicleMod.Horns, (Veh.GetModCount(VehicleMod.Horns) - 1), true);
            Veh.SetMod(VehicleMod.Hydraulics, (Veh.GetModCount(VehicleMod.Hydraulics) - 1), true);
            Veh.SetMod(VehicleMod.Livery, (Veh.GetModCount(VehicleMod.Livery) - 1), true);
            Veh.SetMod(VehicleMod.Ornaments, (Veh.GetModCount(VehicleMod.Ornaments) - 1), true);
            Veh.SetMod(VehicleMod.Plaques, (Veh.GetModCount(VehicleMod.Plaques) - 1), true);
            Veh.SetMod(VehicleMod.PlateHolder, (Veh.GetModCount(VehicleMod.PlateHolder) - 1), true);
            Veh.SetMod(VehicleMod.RearBumper, (Veh.GetModCount(VehicleMod.RearBumper) - 1), true);
            Veh.SetMod(VehicleMod.RightFender, (Veh.GetModCount(VehicleMod.RightFender) - 1), true);
            Veh.SetMod(VehicleMod.Roof, (Veh.GetModCount(VehicleMod.Roof) - 1), true);
            Veh.SetMod(VehicleMod.Seats, (Veh.GetModCount(VehicleMod.Seats) - 1), true);
            Veh.SetMod(VehicleMod.SideSkirt, (Veh.GetModCount(VehicleMod.SideSkirt) - 1), true);
            Veh.SetMod(VehicleMod.Speakers, (Veh.GetModCount(VehicleMod.Speakers) - 1), true);
            Veh.SetMod(VehicleMod.Spoilers, (Veh.GetModCount(VehicleMod.Spoilers) - 1), true);
            Veh.SetMod(VehicleMod.SteeringWheels, (Veh.GetModCount(VehicleMod.SteeringWheels) - 1), true);
            Veh.SetMod(VehicleMod.Struts, (Veh.GetModCount(VehicleMod.Struts) - 1), true);
            Veh.SetMod(VehicleMod.Suspension, (Veh.GetModCount(VehicleMod.Suspension) - 1), true);
            Veh.SetMod(VehicleMod.Tank, (Veh.GetModCount(VehicleMod.Tank) - 1), true);
            Veh.SetMod(VehicleMod.Transmission, (Veh.GetModCount(VehicleMod.Transmission) - 1), true);
            Veh.SetMod(VehicleMod.Trim, (Veh.GetModCount(VehicleMod.Trim) - 1), true);
            Veh.SetMod(VehicleMod.TrimDesign, (Veh.GetModCount(VehicleMod.TrimDesign) - 1), true);
            Veh.SetMod(VehicleMod.Trunk, (Veh.GetModCount(VehicleMod.Trunk) - 1), true);
            Veh.SetMod(VehicleMod.VanityPlates, (Veh.GetModCount(VehicleMod.VanityPlates) - 1), true);
            Veh.SetMod(VehicleMod.Windows, (Veh.GetModCount(VehicleMod.Windows) - 1), true);

            Veh.ToggleMod((VehicleToggleMod)21, true);
            Veh.ToggleMod((VehicleToggleMod)17, true);
            Veh.ToggleMod((VehicleToggleMod)19, true);

            // All four neon sides are switched on. The colour is set just after.
            Veh.SetNeonLightsOn(VehicleNeonLight.Back, true);
            Veh.SetNeonLightsOn(VehicleNeonLight.Front, true);
            Veh.SetNeonLightsOn(VehicleNeonLight.Left, true);
            Veh.SetNeonLightsOn(VehicleNeonLight.Right, true);

            ColorRandom = new Random();
            // Next's upper bound is exclusive, so each channel falls from 0 to 254.
            Veh.NeonLightsColor = Color.FromArgb(ColorRandom.Next(0, 255), ColorRandom.Next(0, 255), ColorRandom.Next(0, 255));
            
            Veh.WindowTint = VehicleWindowTint.PureBlack;
        }

        /// <summary>
        /// Returns the game's zone code at the player's position. OnTick checks it against the
        /// excluded zones.
        /// </summary>
        public string GetPlayerZone()
        {
            Ped PlayerPed = Game.Player.Character;
            return Function.Call<string>(Hash.GET_NAME_OF_ZONE, PlayerPed.Position.X, PlayerPed.Position.Y, PlayerPed.Position.Z);
        }
    }
}
