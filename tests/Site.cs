using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WEBDotNETApp.Tests
{
    /// <summary>A browser with its own cookies against the running site (SITE_URL) and its database (SITE_DB).</summary>
    public class Site
    {
        public static readonly string Url = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080";
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url) };

        public string LastUrl { get; private set; }

        /// <summary>Opens a page, following redirects; <paramref name="fromPage"/> is sent as the referrer, as a link on that page would.</summary>
        public Task<string> Get(string path, string fromPage = null)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, path), fromPage);
        }

        /// <summary>Posts a form as if from the page at <paramref name="fromPage"/>, following the redirect.</summary>
        public Task<string> Post(string fromPage, string path, params (string, string)[] fields)
        {
            var form = new FormUrlEncodedContent(Array.ConvertAll(fields, f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
            return Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = form }, fromPage);
        }

        private async Task<string> Send(HttpRequestMessage request, string fromPage)
        {
            if (fromPage != null)
            {
                request.Headers.Referrer = new Uri(new Uri(Url), fromPage);
            }
            var response = await client.SendAsync(request);
            LastUrl = response.RequestMessage.RequestUri.PathAndQuery;
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>Signs up a new player with a unique login name, which it returns; the user is then signed in.</summary>
        public async Task<string> SignUp(bool administrator = false)
        {
            var name = "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
            await Post("/Home/Login", "/Home/onAddUser", ("signup_firstname", "First"), ("signup_surname", "Last"), ("signup_username", name),
                ("signup_email", name + "@mail.test"), ("signup_password", "secret"), ("signup_password2", "secret"));
            if (administrator)
            {
                Sql("UPDATE User SET MemberShip = 10 WHERE loginName = $name", ("$name", name));
                await Post("/Home/Login", "/Home/onGetUser", ("login_email", name + "@mail.test"), ("login_password", "secret"));
            }
            return name;
        }

        public static object Sql(string sql, params (string, object)[] parameters)
        {
            using var connection = new SqliteConnection("Data Source=" + Environment.GetEnvironmentVariable("SITE_DB"));
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var (name, value) in parameters)
            {
                command.Parameters.AddWithValue(name, value);
            }
            return command.ExecuteScalar();
        }
    }
}
