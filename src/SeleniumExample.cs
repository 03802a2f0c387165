/*
 * NUnit browser tests drive Firefox through WebDriver against a sample blog site. SetUp opens a
 * fresh Firefox driver before every test, and TearDown quits it afterwards. One test also starts a
 * second driver with JavaScript turned off, which TearDown quits and clears too. The tests check
 * the search results title, two script sources, a no-JavaScript warning, and an error URL, saving
 * a timestamped screenshot when that URL differs.
 */
using System;
using System.Text;
using NUnit.Framework;
using OpenQA.Selenium;
using OpenQA.Selenium.Firefox;
using OpenQA.Selenium.Support.UI;

namespace SeleniumTest
{
    [TestFixture]
    public class SeleniumExample
    {
        private FirefoxDriver _driver;
        /// <summary>
        /// Stays null unless a test calls StartJavascriptDisabledDriver.
        /// </summary>
        private FirefoxDriver _noJavaScriptDriver;

        [SetUp]
        public void Setup()
        {
            _driver = new FirefoxDriver();
            // With this implicit wait, FindElement polls up to 30 seconds before throwing.
            // FindElements also waits that long before returning an empty list.
            _driver.Manage().Timeouts().ImplicitWait = TimeSpan.FromSeconds(30);
        }

        /// <summary>
        /// NUnit does not call this itself, so the second browser exists only in tests that call
        /// it.
        /// </summary>
        public void StartJavascriptDisabledDriver()
        {
            FirefoxOptions firefoxOptions = new FirefoxOptions();
            firefoxOptions.SetPreference("javascript.enabled", false);
            _noJavaScriptDriver = new FirefoxDriver(firefoxOptions);
            _noJavaScriptDriver.Manage().Timeouts().ImplicitWait = TimeSpan.FromSeconds(30);
        }

        [Test]
        public void SearchResults_ShouldHaveCorrectPageTitle()
        {
            _driver.Navigate().GoToUrl("http://www.sample-blog.example");
            // The home page title is kept so the wait below can tell the results page apart from
            // the page still loaded.
            var homePageTitle = _driver.Title;

            var searchBox = _driver.FindElement(By.Name("searchValue"));
            searchBox.SendKeys("moq");
            searchBox.Submit();
            // Submit only starts the form's navigation, so wait for the results page's title.
            new WebDriverWait(_driver, TimeSpan.FromSeconds(30)).Until(d => d.Title != "" && d.Title != homePageTitle);
           
            Assert.AreEqual("Sample Blog - Search Results - moq", _driver.Title);
        }

        [Test]
        public void SearchResults_ShouldHaveGoogleAnalyticsScripts()
        {
            _driver.Navigate().GoToUrl("http://www.sample-blog.example");

            var isGoogleAnalyticsScriptFound = false;
            var isGoogleTrackingScriptFound = false;
            var elements = _driver.FindElements(By.TagName("script"));

            foreach (var scriptTag in elements)
            {
                // The whole src value must match exactly, so another host or query string misses.
                // Each flag stays true once set, so the order of the script tags does not matter.
                if (scriptTag.GetAttribute("src") == "http://www.sample-blog.example/Zip/ZipThis?Path=/Content/js/googleTracking.min.js")
                {
                    isGoogleTrackingScriptFound = true;
                }

                if (scriptTag.GetAttribute("src") == "http://www.sample-blog.example/Zip/ZipThis?Path=/Content/js/googleAnalytics.min.js")
                {
                    isGoogleAnalyticsScriptFound = true;
                }
            }

            Assert.That(isGoogleTrackingScriptFound, Is.True);
            Assert.That(isGoogleAnalyticsScriptFound, Is.True);
        }

        [Test]
        public void SearchResults_WithJavascriptDisabled_ShouldShowWarning()
        {
            StartJavascriptDisabledDriver();
            var isJavaScriptWarningFound = false;

            _noJavaScriptDriver.Navigate().GoToUrl("http://www.sample-blog.example");

            // Only the text of table elements is compared, and it must equal the sentence exactly.
            // With no tables the list is empty and the assert fails.
            var elements = _noJavaScriptDriver.FindElements(By.TagName("table"));
            foreach (var element in elements)
            {
                if (element.Text == "This site is best viewed with JavaScript enabled.")
                {
                    isJavaScriptWarningFound = true;
                }
            }

            Assert.That(isJavaScriptWarningFound, Is.True);
        }

        [Test]
        public void PageError_SavesScreenshot()
        {
            _driver.Navigate().GoToUrl("http://www.sample-blog.example/ForceError");

            // A screenshot is taken only when the browser ended on another URL, such as after a
            // redirect. A matching URL ends the test with no assertion.
            if ("http://www.sample-blog.example/ForceError" != _driver.Url)
            {
                SaveScreenShot("Error");
                Assert.Fail("Url's do not match");
            }
        }

        public void SaveScreenShot(string fileName)
        {
            var screenshot = _driver.GetScreenshot();
            var stringBuilder = new StringBuilder(fileName);
            stringBuilder.Append("-");
            // Underscores keep the time free of colons, giving names like "Error-… 14_05_09.png"
            // in the current directory.
            stringBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss"));
            stringBuilder.Append(".png");

            screenshot.SaveAsFile(stringBuilder.ToString(), ScreenshotImageFormat.Png);
        }

        [TearDown]
        public void FixtureTearDown()
        {
            // Quit runs after every test, so each test's browser and driver are shut before the next SetUp
            // opens a new one.
            if (_driver != null)
                _driver.Quit();

            if (_noJavaScriptDriver != null)
            {
                _noJavaScriptDriver.Quit();
                // Clearing the field stops a later TearDown from quitting this closed driver
                // again.
                _noJavaScriptDriver = null;
            }
        }
    }
}
