/*
 * Builds and runs the web API. It registers controllers, the JWT generator, the background job
 * manager, a scoped repository and one Quartz job, and it demands a valid bearer token on every
 * endpoint that has no authorization attribute of its own. It also creates the database tables
 * before serving requests.
 */
using AppSettings.AppSetting;
using AppSettings.Token;
using DataLayer.Helpers;
using DataLayer.Jobs;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.IdentityModel.Tokens;
using Quartz;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, WebRootPath = "wwwroot" });
// AppConfig.Configuration is set before anything is built, so static readers such as EmailSender
// find the settings.
AppConfig.Configuration = builder.Configuration;

builder.Services.AddControllers();
builder.Services.AddSingleton<JwtTokenGenerator>();
builder.Services.AddSingleton<IBackgroundJobManager, BackgroundJobManager>();
builder.Services.AddScoped<BusinessRepository.Repository.Courses.SubscriberRepository>();
builder.Services.AddQuartz(q =>
    q.AddJob<SendNewEmailLoginOtpDetailsJob>(j => j.WithIdentity(JobKeys.SendNewEmailLoginOtpDetails).StoreDurably()));
builder.Services.AddQuartzHostedService();

builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
    .AddJwtBearer(options =>
    {
        options.TokenValidationParameters = new TokenValidationParameters
        {
            ValidateIssuer = true,
            ValidateAudience = true,
            ValidateLifetime = true,
            ValidateIssuerSigningKey = true,
            ValidIssuer = builder.Configuration["Jwt:Issuer"],
            ValidAudience = builder.Configuration["Jwt:Audience"],
            IssuerSigningKey = JwtTokenGenerator.SigningKey(builder.Configuration)
        };
    });
builder.Services.AddAuthorization(options =>
{
    // The fallback policy covers every endpoint that has no authorization attribute, so those
    // endpoints reject requests without a valid token.
    options.FallbackPolicy = new AuthorizationPolicyBuilder().RequireAuthenticatedUser().Build();
});

var app = builder.Build();
// This is copied after Build because the host environment exists only from then on.
AppConfig.WebRootPath = app.Environment.WebRootPath;

// EnsureCreated creates the tables only when the database has none. It does not migrate an
// existing schema.
using (var context = new gallenex_incheckContext1())
    context.Database.EnsureCreated();

app.UseStaticFiles();
// Authentication must run before authorization so that the user is known when policies are
// checked.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

app.Run();

public partial class Program
{
}
