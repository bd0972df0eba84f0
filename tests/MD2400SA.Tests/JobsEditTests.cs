/*
 * Checks the rules the parameter pages apply to a ParameterSA: the control page's module menu,
 * which flags each control shows, and driver line validation. It also checks the fire scenarios
 * that accepting the parameters builds, and the relay values of a new siren line. The static
 * constructor loads the texts first, because several assertions compare translated names and error
 * messages. The second test sets the parameters of the shared PcConfig singleton, so any later
 * code that reads that singleton sees them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using MD2400SA.Data;
using MD2400SA.Data.Gui;
using MisaVia;
using MisaVia.Detector;
using MisaVia.Protocol;
using Xunit;

namespace MD2400SA.Tests
{
    /// <summary>The rules the parameter pages run on their clone, and the fire scenarios built on accept.</summary>
    public class JobsEditTests
    {
        /// <summary>
        /// Runs once before any test in the class, so the names and error messages compared below
        /// come from the loaded texts.
        /// </summary>
        static JobsEditTests()
        {
            TestProgram.LoadTexts();
        }

        static DriverLine Line(int control, ControlModule module, int zone, int address, params int[] flags)
        {
            // Each listed bit number is set in a flag word that starts at 0; for example, bits 0
            // and 12 give 1 + 4096 = 4097.
            return new DriverLine() { Control = control, Module = module, Zone = zone, Address = address, Flags = flags.Aggregate(0, (f, b) => f.SetBit(b, true)) };
        }

        /// <summary>
        /// The control page: the module menu (GetModules), the flags shown per control
        /// (SetControlFlags) and the check ValueChanged runs after each added line.
        /// </summary>
        [Fact]
        public void ControlPageListsTheSounderAndItsGroupAndRefusesDrivingBothOnOneEvent()
        {
            ParameterSA p = new ParameterSA();
            p.LoadDefaultControls();
            p.AddDetectors(1, new List<Detector> { new Detector(5, 1) { Type = new XpMultiToneSounderBeacon(), SireneGroupNumber = 112 } }, false, false, false);

            List<ModuleGui> modules = p.GetModules();
            // The menu holds the central relay (zone 0, address 1), the sounder at 1.5 as
            // SireneFlash, and its siren group 112 as a SireneGroup entry.
            Assert.Equal(new[] { Tuple.Create(ControlModule.Relay4, 0, 1), Tuple.Create(ControlModule.SireneFlash, 1, 5), Tuple.Create(ControlModule.SireneGroup, 1, 112) },
                modules.Select(m => Tuple.Create(m.Module, m.Zone, m.Address)));
            Assert.Equal(new[] { "Central", "1.5 ", "Siren group 1.112" }, modules.Select(m => m.Name));

            ObservableCollection<ControlFlagGui> flags = new ObservableCollection<ControlFlagGui>()
            {
                new ControlFlagGui(new ControlFlag(0, "alarm", "alarm", new List<ControlFlagGroup>() { ControlFlagGroup.DETECTOR })),
                new ControlFlagGui(new ControlFlag(17, "silence", "silence", new List<ControlFlagGroup>() { ControlFlagGroup.GENERAL }))
            };
            // The general control shows only the GENERAL flag (silence). Control 2 shows only the
            // DETECTOR flag (alarm).
            p.SetControlFlags(p.GeneralControl, flags);
            Assert.Equal(new[] { false, true }, flags.Select(f => f.Visible));
            p.SetControlFlags(2, flags);
            Assert.Equal(new[] { true, false }, flags.Select(f => f.Visible));

            // WindowAddControlLines adds each line, then the page checks the control's lines.
            p.Drivers.Add(Line(2, ControlModule.SireneGroup, 1, 112, 0));
            p.Drivers.Add(Line(2, ControlModule.SireneFlash, 1, 5, 12));
            List<string> errors = new List<string>();
            // The group line on bit 0 and the siren line on bit 12 pass. Adding bit 0 to the siren
            // line makes both drive the same event, so the check fails with exactly one error.
            Assert.True(p.ValidDriverLines(p.Drivers.FindAll(d => d.Control == 2), 2, errors));
            p.Drivers.Last().Flags = p.Drivers.Last().Flags.SetBit(0, true);
            Assert.False(p.ValidDriverLines(p.Drivers.FindAll(d => d.Control == 2), 2, errors));
            Assert.Equal("A siren group and a siren cannot be combined.", errors.Single());
        }

        /// <summary>
        /// Accepting an edited clone rebuilds the scenarios WindowFireScenario lists: detectors
        /// started by the same lines (own control, group control, general control) share one.
        /// </summary>
        [Fact]
        public void AcceptedCloneGroupsDetectorsByTheLinesTheyStart()
        {
            ParameterSA p = new ParameterSA();
            p.LoadDefaultControls();
            p.AddGroups(new List<int> { 1 });
            p.Groups[0].Control = 3;
            Detector a = new Detector(1, 1) { Control = 2, Group = 1 }, b = new Detector(2, 1) { Control = 2, Group = 1 };
            Detector c = new Detector(1, 2) { Group = 1 }, d = new Detector(2, 2) { Control = 4 };
            p.AddDetectors(1, new List<Detector> { a, b }, false, false, false);
            p.AddDetectors(2, new List<Detector> { c, d }, false, false, false);
            // After the defaults are loaded and the detectors are added, exactly one driver line
            // exists. Every scenario below includes it.
            DriverLine fault = p.Drivers.Single();
            // The lines are on control 2 (the own control of a and b, bit 0), control 3 (the
            // group's control, bit 15) and control 4 (d's control, bit 12).
            DriverLine own = Line(2, ControlModule.Relay4, 0, 1, 0), group = Line(3, ControlModule.Relay4, 0, 1, 15), notOwn = Line(4, ControlModule.Relay4, 0, 1, 12);
            p.Drivers.AddRange(new[] { own, group, notOwn });
            // LastSend and Dirty are set so that the assertion at the end shows accepting clears
            // LastSend.
            p.Docu.LastSend = DateTime.Now;
            p.Dirty = true;

            Singleton<PcConfig>.Instance.SetParametersConfigure(p);

            List<FireScenario> scenarios = Singleton<PcConfig>.Instance.Parameters.FireScenarios;
            Assert.Equal(new[] { "Fire scenario 1", "Fire scenario 2", "Fire scenario 3" }, scenarios.Select(s => s.Name));
            // a and b share control 2 and group 1, so one scenario holds both, with the own line
            // and the group line. c has only the group, so it gets the group line. d gets only the
            // shared line.
            Assert.Equal(new[] { a, b }, scenarios[0].Detectors);
            Assert.Equal(new[] { fault, own, group }, scenarios[0].DriverLines);
            Assert.Equal(new[] { c }, scenarios[1].Detectors);
            Assert.Equal(new[] { fault, group }, scenarios[1].DriverLines);
            // A group flag on the detector's own control does not start it.
            Assert.Equal(new[] { d }, scenarios[2].Detectors);
            Assert.Equal(new[] { fault }, scenarios[2].DriverLines);
            Assert.Null(p.Docu.LastSend);
        }

        /// <summary>A new siren line starts continuous, and the siren editor must show it so.</summary>
        [Fact]
        public void NewSirenLineShowsAsContinuousInTheSirenEditor()
        {
            DriverLine line = new DriverLine() { Module = ControlModule.SireneFlash };
            // Updating the module values with true must give the first relay value Continuo.
            line.UpdateValues(ControlModule.Relay4, true);
            Assert.Equal((byte)ControlModuleValue.Continuo, line.RelayValues[0]);
        }
    }
}
