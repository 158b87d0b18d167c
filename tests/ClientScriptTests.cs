/*
 * Runs a Node script with Puppeteer modules against the running test server and parses the single
 * JSON object it prints on standard output. The test requires the script's exit code to be zero
 * before it parses anything, and that Web.Server.RootUrl is already serving. It then checks the
 * error list shown after the checks and the field that gets focus. It also checks what the buttons
 * post, the clean-check message with its 32-hex checksum, and the answer to the corrections
 * question about the unit price.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Web.Script.Serialization;
using NUnit.Framework;

public class ClientScriptTests
{
    [Test]
    public void ThePageShowsTheChecksResultEveryButtonPostsWhatWasEditedAndTheFixQuestionIsAnswered()
    {
        // The script path is quoted because the test directory may contain spaces. The server root
        // URL follows it as a separate argument.
        var start = new ProcessStartInfo("node", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "../ClientScript.js") + "\" " + Web.Server.RootUrl)
        {
            RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
        };
        // When PUPPETEER_NODE_PATH is unset, a fixed node_modules directory is used so that
        // require can find Puppeteer.
        start.EnvironmentVariables["NODE_PATH"] = Environment.GetEnvironmentVariable("PUPPETEER_NODE_PATH") ?? "/opt/pup/node_modules";
        var node = Process.Start(start);
        string output = node.StandardOutput.ReadToEnd(), errors = node.StandardError.ReadToEnd();
        node.WaitForExit();
        // The captured stderr text becomes the assertion message, so a failing script explains
        // itself in the test report.
        Assert.AreEqual(0, node.ExitCode, errors);
        var seen = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(output);

        StringAssert.StartsWith("Błędy we wniosku:\nTytuł projektu\nNazwa beneficjenta\nNIP\n", (string)seen["errors"]);
        StringAssert.EndsWith("Pole:Tytuł projektu\nPole jest wymagane.", (string)seen["errors"]);
        // Both values are element ids reported by the script. Equality means the first listed
        // error's field, the title, received focus.
        Assert.AreEqual(seen["titleId"], seen["focus"], "the first error's field has the focus");
        Assert.IsTrue((bool)seen["question"], "the box ticked just before Zapisz XML is posted with it");
        StringAssert.IsMatch("^Wniosek nie zawiera błędów. Suma kontrolna: [0-9A-F]{32}$", (string)seen["clean"]);
        Assert.AreEqual(1, seen["ticked"], "a ticked period is posted by Sprawdź and stays");
        // The corrections question is asked in two places, after opening and in the budget. The
        // JSON keys are suffixed with the place, and each place must show the amount, drop the
        // question once answered, and store 12.00.
        foreach (string where in new[] { "opened", "budget" })
        {
            StringAssert.Contains("kwota w polu 'Cena jednostkowa': 12", (string)seen["question_" + where]);
            StringAssert.DoesNotContain("Wykonać poprawki", (string)seen["after_" + where]);
            Assert.AreEqual("12.00", seen["fixed_" + where], "TAK mends after the fields the page posts");
        }
    }
}
