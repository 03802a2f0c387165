/*
 * NUnit tests drive a SeleniumExample fixture directly, pairing each Setup with FixtureTearDown.
 * One checks that a screenshot adds exactly one timestamp-named file with the expected header, and
 * the other checks that geckodriver process counts are unchanged after teardown.
 */
using System.IO;
using System.Linq;
using NUnit.Framework;

namespace SeleniumTest
{
    [TestFixture]
    public class SeleniumExampleTest
    {
        [Test]
        public void SaveScreenShot_WritesDatedPng()
        {
            const string pattern = "Error-????-??-?? ??_??_??.png";
            // Existing matches are recorded so files left from earlier runs aren't counted as new.
            var before = Directory.GetFiles(".", pattern);
            var fixture = new SeleniumExample();
            fixture.Setup();
            try
            {
                fixture.SaveScreenShot("Error");
            }
            finally
            {
                // Running teardown in finally closes the browser even when the screenshot throws.
                fixture.FixtureTearDown();
            }

            var written = Directory.GetFiles(".", pattern).Except(before).ToArray();
            Assert.That(written, Has.Length.EqualTo(1));
            var header = File.ReadAllBytes(written[0]).Take(8);
            // The file is deleted before the header assertion, so it is removed even if that
            // assertion fails.
            File.Delete(written[0]);
            Assert.That(header, Is.EqualTo(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }));
        }

        [Test]
        public void FixtureTearDown_QuitsEachDriverOnce()
        {
            var drivers = RunningDrivers();
            var fixture = new SeleniumExample();
            fixture.Setup();
            fixture.StartJavascriptDisabledDriver();
            fixture.FixtureTearDown();
            // A second Setup after teardown checks that the fixture can be reused without leaving
            // extra processes.
            fixture.Setup();
            fixture.FixtureTearDown();

            Assert.That(RunningDrivers(), Is.EqualTo(drivers));
        }

        private static int RunningDrivers()
        {
            // Counts Linux /proc entries whose command line contains geckodriver.
            return Directory.GetDirectories("/proc").Count(p => File.Exists(p + "/cmdline") && File.ReadAllText(p + "/cmdline").Contains("geckodriver"));
        }
    }
}
