// A stand-in for the game's scripting API: only what src/ calls, plus the host side that a run
// needs to drive the scripts. The game itself is not rebuilt; its state is what the host sets up.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using GTA.Math;
using IniParser;
using IniParser.Model;

namespace GTA
{
    public enum BlipColor { }
    public enum VehicleColor { }
    public enum VehicleToggleMod { }
    public enum VehicleSeat { Driver = -1, Passenger = 0 }
    public enum VehicleNeonLight { Left, Right, Front, Back }
    public enum VehicleWindowTint { PureBlack = 1 }
    public enum VehicleMod
    {
        Aerials, AirFilter, ArchCover, Armor, BackWheels, Brakes, ColumnShifterLevers, Dashboard,
        DialDesign, DoorSpeakers, Engine, EngineBlock, Exhaust, Fender, Frame, FrontBumper,
        FrontWheels, Grille, Hood, Horns, Hydraulics, Livery, Ornaments, Plaques, PlateHolder,
        RearBumper, RightFender, Roof, Seats, SideSkirt, Speakers, Spoilers, SteeringWheels,
        Struts, Suspension, Tank, Transmission, Trim, TrimDesign, Trunk, VanityPlates, Windows
    }

    public abstract class Script
    {
        public event EventHandler Tick;
        public event EventHandler Aborted;

        public static void Wait(int Milliseconds)
        {
            Thread.Sleep(Milliseconds);
        }

        /// <summary>
        /// Host side: the game raises Tick again and again while the scripts run.
        /// </summary>
        public void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }

        public void Abort()
        {
            Aborted?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A model that the game has: its name, the name it shows, and how many options each of its
    /// mod categories offers.
    /// </summary>
    public class Model
    {
        public string Name;
        public string DisplayName;
        public int ModCount;
    }

    /// <summary>
    /// A named zone box, from Min to Max on every axis.
    /// </summary>
    public class Zone
    {
        public string Name;
        public Vector3 Min;
        public Vector3 Max;

        public bool Contains(Vector3 Position)
        {
            return Position.X >= Min.X && Position.X <= Max.X && Position.Y >= Min.Y && Position.Y <= Max.Y
                && Position.Z >= Min.Z && Position.Z <= Max.Z;
        }
    }

    public static class World
    {
        public static Dictionary<string, Model> Models = new Dictionary<string, Model>();
        public static List<Zone> Zones = new List<Zone>();
        public static List<Vehicle> Vehicles = new List<Vehicle>();

        /// <summary>
        /// Answers null for a model the game doesn't have.
        /// </summary>
        public static Vehicle CreateVehicle(string ModelName, Vector3 Position)
        {
            Model VehicleModel;
            if (!Models.TryGetValue(ModelName, out VehicleModel))
                return null;
            Vehicle Veh = new Vehicle { Model = VehicleModel, Position = Position };
            Vehicles.Add(Veh);
            return Veh;
        }

        public static Vehicle[] GetAllVehicles()
        {
            return Vehicles.ToArray();
        }

        public static Vector3 GetNextPositionOnStreet(Vector3 Position)
        {
            return Position;
        }
    }

    public class Blip
    {
        public int Alpha = 255;
        public BlipColor Color;
        public string Name;
    }

    public class Vehicle
    {
        public Model Model;
        public Vector3 Position;
        public bool EngineRunning;
        public bool IsPersistent;
        public VehicleColor PrimaryColor, SecondaryColor, PearlescentColor, DashboardColor, TrimColor, RimColor;
        public Dictionary<VehicleMod, int> Mods = new Dictionary<VehicleMod, int>();
        public Dictionary<VehicleToggleMod, bool> ToggleMods = new Dictionary<VehicleToggleMod, bool>();
        public Dictionary<VehicleNeonLight, bool> NeonLights = new Dictionary<VehicleNeonLight, bool>();
        public Color NeonLightsColor;
        public VehicleWindowTint WindowTint;
        public Dictionary<VehicleSeat, Ped> Seats = new Dictionary<VehicleSeat, Ped>();
        // A car with no blip of its own answers a blank one, as the game does.
        public Blip CurrentBlip = new Blip();

        public string FriendlyName
        {
            get { return Model.DisplayName; }
        }

        public Ped Driver
        {
            get { return Seats.ContainsKey(VehicleSeat.Driver) ? Seats[VehicleSeat.Driver] : null; }
        }

        public Ped[] Passengers
        {
            get { return Seats.Where(S => S.Key != VehicleSeat.Driver).Select(S => S.Value).ToArray(); }
        }

        public Ped CreateRandomPedOnSeat(VehicleSeat Seat)
        {
            Ped NewPed = new Ped { Position = Position, CurrentVehicle = this };
            Seats[Seat] = NewPed;
            return NewPed;
        }

        public Blip AddBlip()
        {
            CurrentBlip = new Blip();
            return CurrentBlip;
        }

        public void InstallModKit()
        {
        }

        public int GetModCount(VehicleMod Mod)
        {
            return Model.ModCount;
        }

        public void SetMod(VehicleMod Mod, int Index, bool Variations)
        {
            Mods[Mod] = Index;
        }

        public void ToggleMod(VehicleToggleMod Mod, bool On)
        {
            ToggleMods[Mod] = On;
        }

        public void SetNeonLightsOn(VehicleNeonLight Light, bool On)
        {
            NeonLights[Light] = On;
        }

        public void Delete()
        {
            World.Vehicles.Remove(this);
        }
    }

    public class Tasks
    {
        public Vehicle CruiseVehicle;
        public float CruiseSpeed;
        public int DrivingStyle;

        public void CruiseWithVehicle(Vehicle Veh, float Speed, int Style)
        {
            CruiseVehicle = Veh;
            CruiseSpeed = Speed;
            DrivingStyle = Style;
        }
    }

    public class Ped
    {
        public Vector3 Position;
        public Vehicle CurrentVehicle;
        public Tasks Task = new Tasks();

        /// <summary>
        /// Takes the ped out of its seat, and so out of the world.
        /// </summary>
        public void Delete()
        {
            if (CurrentVehicle != null)
                CurrentVehicle.Seats.Remove(CurrentVehicle.Seats.First(S => S.Value == this).Key);
            CurrentVehicle = null;
        }
    }

    public class Player
    {
        public Ped Character = new Ped();
    }

    public static class Game
    {
        public static Player Player = new Player();
    }

    public static class UI
    {
        public static void Notify(string Message)
        {
            Console.WriteLine(Message);
        }
    }

    /// <summary>
    /// Reads an ini file. A missing file, section or key, or a value that doesn't convert to T,
    /// gives the default.
    /// </summary>
    public class ScriptSettings
    {
        private IniData Data;

        public static ScriptSettings Load(string FileName)
        {
            try
            {
                return new ScriptSettings { Data = new FileIniDataParser().ReadFile(FileName) };
            }
            catch (Exception)
            {
                return new ScriptSettings { Data = new IniData() };
            }
        }

        public T GetValue<T>(string Section, string Key, T Default)
        {
            string Value = Data[Section]?[Key];
            if (Value == null)
                return Default;
            try
            {
                return (T)Convert.ChangeType(Value, typeof(T));
            }
            catch (Exception)
            {
                return Default;
            }
        }
    }
}
