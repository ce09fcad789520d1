/*
 * Sends the letter linked from the home page, then reads the single new .eml file in the MAIL_DIR
 * folder and checks its envelope headers and its decoded subject.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace WEBDotNETApp.Tests
{
    public class MailTests
    {
        [Fact]
        public async Task TheLetterLinkSendsTheThankYouLetter()
        {
            var folder = Environment.GetEnvironmentVariable("MAIL_DIR");
            // Files present before the send are excluded later, so Assert.Single fails unless
            // exactly one new letter was written.
            var before = Directory.GetFiles(folder, "*.eml");
            var site = new Site();
            await site.SignUp();
            Assert.Contains("href=\"/Home/PushEmail?id_mess=1\"", await site.Get("/Home/Home"));

            var page = await site.Get("/Home/PushEmail?id_mess=1", "/Home/Home");
            Assert.Contains("The letter has been sent.", page);
            var letter = File.ReadAllText(Assert.Single(Directory.GetFiles(folder, "*.eml").Except(before)));
            Assert.Contains("X-Envelope-From: sender@mail.example", letter);
            Assert.Contains("X-Envelope-To: recipient@mail.example", letter);
            // The subject is a Q-encoded UTF-8 word.
            var subject = Regex.Match(letter, @"Subject: =\?utf-8\?Q\?(.*)\?=", RegexOptions.IgnoreCase).Groups[1].Value;
            // Each "=XX" becomes the byte with hex value XX, "_" becomes a space, and any other
            // character is taken as its own byte. The bytes are then read as UTF-8.
            var bytes = Regex.Matches(subject, "=([0-9A-F]{2})|(.)").Select(m => m.Groups[1].Success ? Convert.ToByte(m.Groups[1].Value, 16) : (byte)(m.Groups[2].Value == "_" ? ' ' : m.Groups[2].Value[0]));
            Assert.Equal("Адміністрація проекту AQ First Contact Constructor", Encoding.UTF8.GetString(bytes.ToArray()));
        }
    }
}
