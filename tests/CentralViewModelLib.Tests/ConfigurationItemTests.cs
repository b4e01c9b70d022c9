/*
 * Checks ConfigurationItemViewModel over three options of one new configuration: a ranged int32
 * volume, an enumerated int32 and an int64. It covers how the code is shown, range checking, the
 * dirty marker and its notifications, and resetting to the default. It also covers mapping enum
 * captions to values and holding a value beyond 32 bits.
 */
using System.Collections.Generic;
using System.Linq;
using CentralModelLib.Model;
using CentralModelLib.Tests;
using SharedStrings;
using Xunit;

namespace CentralViewModelLib.Tests
{
    [Collection("Unit")]
    public class ConfigurationItemTests
    {
        /// <summary>
        /// The value attribute has its own simple type restricting xs:long to 0..8 with default 5,
        /// which is what ValueNrMin, ValueNrMax and ValueNr report.
        /// </summary>
        private const string Volume = "<xs:element name=\"_011\"><xs:complexType><xs:attribute name=\"name\" type=\"xs:string\" default=\"Volume\" />" +
            "<xs:attribute name=\"type\" type=\"typedef_int32\" /><xs:attribute name=\"value\" default=\"5\"><xs:simpleType><xs:restriction base=\"xs:long\">" +
            "<xs:minInclusive value=\"0\" /><xs:maxInclusive value=\"8\" /></xs:restriction></xs:simpleType></xs:attribute></xs:complexType></xs:element>";

        /// <summary>
        /// enum_values lists caption:value pairs; with the value 1 the item shows the caption on.
        /// </summary>
        private const string Calls = "<xs:element name=\"_013\"><xs:complexType><xs:attribute name=\"name\" type=\"xs:string\" default=\"Calls\" />" +
            "<xs:attribute name=\"type\" type=\"typedef_int32\" /><xs:attribute name=\"enum_values\" type=\"xs:string\" default=\"(off:0,on:1)\" />" +
            "<xs:attribute name=\"value\" type=\"xs:string\" default=\"1\" /></xs:complexType></xs:element>";

        private readonly UnitFixture _unit;

        public ConfigurationItemTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void Values_AreCheckedAndResetToTheDefault()
        {
            var repo = Cfg.New(_unit, Volume + Calls + Cfg.Option("_014", "typedef_int64", "5000000000"));
            var volume = new ConfigurationItemViewModel(repo.Configuration.Options.Single(o => o.Code == "_011"), CentralUnitType.EasyDriveNT);
            var changed = new List<string>();
            volume.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // The schema code _011 is shown without its underscore and read as the number 11.
            Assert.Equal("011", volume.Code);
            Assert.Equal(11, volume.CodeInt);
            Assert.Equal(5L, volume.ValueNr);
            Assert.Equal(0L, volume.ValueNrMin);
            Assert.Equal(8L, volume.ValueNrMax);
            Assert.Equal(Resources.ConfigurationEditor_Clear, volume.Dirty);

            // 9 is above the maximum of 8 yet is still stored in the option. The item reports
            // TooBig, turns dirty and raises Value then Dirty, in that order.
            volume.ValueNr = 9;
            Assert.Equal(9L, volume.OptionItem.Value);
            Assert.Equal(Resources.TooBig, volume.Error);
            Assert.Equal(Resources.ConfigurationEditor_Dirty, volume.Dirty);
            Assert.Equal(new[] { "Value", "Dirty" }, changed);

            // DefaultCommand restores 5 from the schema default, clears the error and raises
            // ValueNr.
            volume.DefaultCommand.Execute(null);
            Assert.Equal(5L, volume.ValueNr);
            Assert.Null(volume.Error);
            Assert.Contains("ValueNr", changed);

            var calls = new ConfigurationItemViewModel(repo.Configuration.Options.Single(o => o.Code == "_013"), CentralUnitType.EasyDriveNT);
            Assert.Equal("on", calls.ValueEnum.Caption);
            Assert.Equal("on", calls.DefaultValueString);
            // An enum item that is not among the option's values leaves the stored value at 1.
            calls.ValueEnum = new AppLib.Cfg.IntegerTypeEnumItem("other", 7);
            Assert.Equal(1L, calls.ValueNr);
            // The first listed pair, off:0, sets the value to 0; an enum option has no maximum.
            calls.ValueEnum = calls.EnumValues.First();
            Assert.Equal(0L, calls.ValueNr);
            Assert.Null(calls.ValueNrMax);

            // An int64 option shows and takes its value as a number.
            var big = new ConfigurationItemViewModel(repo.Configuration.Options.Single(o => o.Code == "_014"), CentralUnitType.EasyDriveNT);
            Assert.Equal(5000000000L, big.ValueNr);
            // 6000000000 is above Int32.MaxValue (2147483647) and is stored unchanged.
            big.ValueNr = 6000000000L;
            Assert.Equal(6000000000L, big.OptionItem.Value);
        }
    }
}
