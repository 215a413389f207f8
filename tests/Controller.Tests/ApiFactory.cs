/*
 * Test host for the API. It reads the connection string from the test appsettings.json, with
 * environment variables overriding it, and wipes the public schema so Program's EnsureCreated
 * builds fresh tables. It points SMTP at an in-process SmtpSink. Sql runs parameterized statements
 * for seeding and checks, and ClientWithRole gives an HttpClient carrying a token from the app's
 * own generator.
 */
using System.Net.Http.Headers;
using AppSettings.Token;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

namespace Controller.Tests;

/// <summary>
/// Starts the API against the PostgreSQL database in appsettings.json, on an empty schema.
/// </summary>
public class ApiFactory : WebApplicationFactory<Program>
{
    public ApiFactory()
    {
        var settings = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))
            .AddEnvironmentVariables()
            .Build();
        ConnectionString = settings.GetConnectionString("DefaultConnection");
        // This runs in the constructor, before the host starts, so EnsureCreated meets an empty
        // schema.
        Sql("DROP SCHEMA public CASCADE; CREATE SCHEMA public;");
    }

    public string ConnectionString { get; }

    public SmtpSink Mail { get; } = new();

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        // Only the host and port are overridden; the sender address still comes from the settings.
        builder.UseSetting("Smtp:Host", "127.0.0.1");
        builder.UseSetting("Smtp:Port", Mail.Port.ToString());
    }

    public object? Sql(string sql, params (string, object)[] values)
    {
        using var connection = new NpgsqlConnection(ConnectionString);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        foreach (var (name, value) in values)
            command.Parameters.AddWithValue(name, value);
        // ExecuteScalar answers the first column of the first row, or null when there is no row.
        // That is how RETURNING id and single-value SELECTs come back.
        return command.ExecuteScalar();
    }

    public HttpClient ClientWithRole(string role, string roleRefId = "1")
    {
        var client = CreateClient();
        // The app's own generator signs the token, so the bearer validation set up in Program
        // accepts it.
        var token = Services.GetRequiredService<JwtTokenGenerator>()
            .GenerateJwtToken("127.0.0.1", role, "Web", roleRefId).Token;
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return client;
    }
}

/// <summary>
/// Test classes in the api collection share one factory, and with it one database and one mail
/// sink, and xUnit runs them one after another.
/// </summary>
[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFactory>
{
}
