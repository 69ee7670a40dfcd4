// Does the game's part for one scene: sets up the stand-in world, creates the scripts as the
// script hook does, and raises their events. Run it from the repository's root.
using System;
using DLCTraffic;
using GTA;
using GTA.Math;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            // The zone lookup answers the first box holding the point, so AIRP must come before
            // DOWNT, whose box covers every other point of this scene.
            World.Zones.Add(new Zone { Name = "AIRP", Min = new Vector3(-2000, -3500, -100), Max = new Vector3(-1000, -2500, 100) });
            World.Zones.Add(new Zone { Name = "DOWNT", Min = new Vector3(-100000, -100000, -100), Max = new Vector3(100000, 100000, 100) });
            World.Models.Add("adder", new Model { Name = "adder", DisplayName = "Adder", ModCount = 3 });
            World.Models.Add("zentorno", new Model { Name = "zentorno", DisplayName = "Zentorno", ModCount = 4 });
            World.Models.Add("t20", new Model { Name = "t20", DisplayName = "T20", ModCount = 2 });
            World.Models.Add("osiris", new Model { Name = "osiris", DisplayName = "Osiris", ModCount = 5 });
            World.Models.Add("blista", new Model { Name = "blista", DisplayName = "Blista", ModCount = 1 });
            // This car has a driver but no coloured blip, so it is not one of the cars the scripts
            // tag as their own.
            World.CreateVehicle("blista", new Vector3(20, 0, 0)).CreateRandomPedOnSeat(VehicleSeat.Driver);
            Ped Player = Game.Player.Character;

            Traffic TrafficScript = new Traffic();
            Remover RemoverScript = new Remover();

            TrafficScript.RaiseTick();
            TrafficScript.RaiseTick();

            // The player moves ten spawn distances from the origin, past the four the tests expect
            // the remover to allow, so cars spawned by the first ticks are left far behind.
            Player.Position = new Vector3(Traffic.SpawnDistance * 10, 0, 0);
            RemoverScript.RaiseTick();
            TrafficScript.RaiseTick();

            // This point lies inside the AIRP box, so the zone lookup answers AIRP here rather
            // than DOWNT.
            Player.Position = new Vector3(-1500, -3000, 0);
            TrafficScript.RaiseTick();

            // Remover is aborted last, and the count printed after it shows which vehicles the
            // aborts left in the world.
            TrafficScript.Abort();
            RemoverScript.Abort();
            Console.WriteLine(World.GetAllVehicles().Length + " vehicle(s) left in the world.");
        }
    }
}
