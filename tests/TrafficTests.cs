using System;
using System.IO;
using System.Linq;
using DLCTraffic;
using GTA;
using GTA.Math;
using Xunit;

namespace DLCTraffic.Tests
{
    /// <summary>
    /// The world and Traffic.Vehicles are static, so every test starts from a clean world in a
    /// fresh folder of its own, and the tests of this one class run one at a time.
    /// </summary>
    public class TrafficTests
    {
        /// <summary>
        /// Collects console writes, which is where UI.Notify prints, so a test can compare the
        /// exact notification text.
        /// </summary>
        private readonly StringWriter Output = new StringWriter();

        /// <summary>
        /// The ini always opens with [SETTINGS] and WaitTime=0, and each test's keys are appended
        /// under that section, so Ini must be whole lines ending in a newline.
        /// </summary>
        private Traffic Start(string List, string Ini)
        {
            string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(Folder, "scripts"));
            File.WriteAllText(Path.Combine(Folder, "scripts", "DLCTraffic.txt"), List);
            File.WriteAllText(Path.Combine(Folder, "scripts", "DLCTraffic.ini"), "[SETTINGS]\nWaitTime=0\n" + Ini);
            Directory.SetCurrentDirectory(Folder);
            World.Vehicles.Clear();
            World.Models.Clear();
            World.Zones.Clear();
            // The zone lookup takes the first box holding the point, so AIRP, listed first, wins
            // from 5000 to 6000, and DOWNT covers the rest.
            World.Zones.Add(new Zone { Name = "AIRP", Min = new Vector3(5000, 5000, -10), Max = new Vector3(6000, 6000, 10) });
            World.Zones.Add(new Zone { Name = "DOWNT", Min = new Vector3(-10000, -10000, -10), Max = new Vector3(10000, 10000, 10) });
            World.Models.Add("adder", new Model { Name = "adder", DisplayName = "Adder", ModCount = 3 });
            World.Models.Add("t20", new Model { Name = "t20", DisplayName = "T20", ModCount = 5 });
            Game.Player.Character = new Ped();
            Traffic.Vehicles.Clear();
            Console.SetOut(Output);
            return new Traffic();
        }

        /// <summary>
        /// Colour 88 plus a driver and a passenger is what the remover tests give the cars they
        /// expect it to handle.
        /// </summary>
        private static Vehicle Tagged(Vehicle Veh)
        {
            Veh.AddBlip().Color = (BlipColor)88;
            Veh.CreateRandomPedOnSeat(VehicleSeat.Driver);
            Veh.CreateRandomPedOnSeat(VehicleSeat.Passenger);
            return Veh;
        }

        [Fact]
        public void TickSpawnsAListedCarWithACruisingDriverAndATag()
        {
            // The list "adder,,\n , t20\n" should give exactly adder and t20, with empty entries
            // dropped and spaces trimmed, and ShowBlip=0 should leave the blip at alpha 0.
            Start("adder,,\n , t20\n", "CruiseSpeed=25\nDrivingStyle=6\nShowBlip=0\n").RaiseTick();

            Assert.Equal(new[] { "adder", "t20" }, Traffic.Vehicles);
            Vehicle Veh = Assert.Single(World.GetAllVehicles());
            Assert.Contains(Veh.Model.Name, Traffic.Vehicles);
            // The spawn distance here is 100 because the ini sets none, and the third argument
            // compares to two decimal places.
            Assert.Equal(100, Veh.Position.DistanceTo(Game.Player.Character.Position), 2);
            Assert.True(Veh.EngineRunning);
            Assert.Equal(Veh.PrimaryColor, Veh.SecondaryColor);
            Assert.Same(Veh, Veh.Driver.CurrentVehicle);
            Assert.Same(Veh, Veh.Driver.Task.CruiseVehicle);
            Assert.Equal(25, Veh.Driver.Task.CruiseSpeed);
            Assert.Equal(6, Veh.Driver.Task.DrivingStyle);
            Assert.Equal((BlipColor)88, Veh.CurrentBlip.Color);
            Assert.Equal(0, Veh.CurrentBlip.Alpha);
            Assert.Equal(Veh.FriendlyName, Veh.CurrentBlip.Name);
            Assert.Equal(Veh.FriendlyName + " Spawned." + Environment.NewLine, Output.ToString());
        }

        [Fact]
        public void TickInAnExcludedZoneSpawnsNothing()
        {
            Traffic Script = Start("adder", "");
            Game.Player.Character.Position = new Vector3(5500, 5500, 0);
            Script.RaiseTick();

            Assert.Empty(World.GetAllVehicles());
        }

        [Fact]
        public void FullUpgradeTakesTheLastOptionOfEveryCategory()
        {
            Traffic Script = Start("adder", "");
            Vehicle Veh = World.CreateVehicle("t20", new Vector3(0, 0, 0));
            // The stub answers the t20's ModCount of 5 for every category, so the last option is
            // index 4 everywhere.
            Script.FullyUpgradeVehicle(Veh);

            foreach (VehicleMod Mod in Enum.GetValues(typeof(VehicleMod)))
                Assert.Equal(4, Veh.Mods[Mod]);
            Assert.Equal(4, Veh.NeonLights.Count(Light => Light.Value));
            Assert.Equal(VehicleWindowTint.PureBlack, Veh.WindowTint);
        }

        [Fact]
        public void RemoverDeletesTaggedCarsFartherThanFourSpawnDistances()
        {
            // With SpawnDistance 50 the limit is 200: Far at 201 goes, Near at 199 stays, and the
            // untagged Own stays even at 900.
            Start("adder", "SpawnDistance=50\n");
            Vehicle Far = Tagged(World.CreateVehicle("adder", new Vector3(201, 0, 0)));
            Vehicle Near = Tagged(World.CreateVehicle("t20", new Vector3(0, 199, 0)));
            Vehicle Own = World.CreateVehicle("adder", new Vector3(0, 900, 0));
            new Remover().RaiseTick();

            Assert.Equal(new[] { Near, Own }, World.GetAllVehicles());
            Assert.Null(Far.Driver);
            Assert.Empty(Far.Passengers);
            Assert.Equal("Adder De-spawned." + Environment.NewLine, Output.ToString());
        }

        [Theory]
        [InlineData(VehicleSeat.Driver)]
        [InlineData(VehicleSeat.Passenger)]
        public void AbortingRemoverDeletesEveryTaggedCarButNotThePlayerInOne(VehicleSeat Seat)
        {
            Start("adder", "");
            Vehicle Own = World.CreateVehicle("adder", new Vector3(0, 10, 0));
            Own.CreateRandomPedOnSeat(VehicleSeat.Driver);
            Vehicle Ridden = Tagged(World.CreateVehicle("adder", new Vector3(10, 0, 0)));
            Tagged(World.CreateVehicle("t20", new Vector3(900, 0, 0)));
            // The player sits on the driver or the passenger seat of a tagged car, one seat per
            // case.
            Ridden.Seats[Seat] = Game.Player.Character;
            Game.Player.Character.CurrentVehicle = Ridden;
            new Remover().Abort();

            // Abort removes both tagged cars, even Ridden at distance 10 with the player inside,
            // but the player ped is untouched and still sits in it.
            Assert.Equal(new[] { Own }, World.GetAllVehicles());
            Assert.Same(Ridden, Game.Player.Character.CurrentVehicle);
        }

        [Fact]
        public void SettingsFallBackForAMissingKeyAndNotifyZeroIsSilent()
        {
            // The ini has no SpawnDistance, CruiseSpeed or ShowBlip keys, so the asserts below pin
            // their defaults: 100, 60 and a fully visible blip.
            Start("adder", "Notify=0\n").RaiseTick();

            Vehicle Veh = Assert.Single(World.GetAllVehicles());
            Assert.Equal(100, Veh.Position.DistanceTo(Game.Player.Character.Position), 2);
            Assert.Equal(60, Veh.Driver.Task.CruiseSpeed);
            Assert.Equal(255, Veh.CurrentBlip.Alpha);
            Assert.Equal("", Output.ToString());
        }

        /// <summary>
        /// An unknown name makes CreateVehicle answer null, and an empty list names nothing, so
        /// both should leave the world empty.
        /// </summary>
        [Theory]
        [InlineData("unknown")]
        [InlineData("")]
        public void TickWithNoUsableModelSpawnsNothing(string List)
        {
            Start(List, "").RaiseTick();

            Assert.Empty(World.GetAllVehicles());
        }
    }
}
