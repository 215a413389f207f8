/*
 * Builds HMAC-SHA256 signed bearer tokens from the Jwt settings and hands each back with its
 * expiry. SigningKey is static, so the key can be rebuilt from configuration without an instance.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;

namespace AppSettings.Token
{
    /// <summary>
    /// The token text plus its UTC expiry, as returned to callers.
    /// </summary>
    public class JwtTokenResult
    {
        public string Token { get; set; }
        public DateTime ExpiresAtUtc { get; set; }
    }

    /// <summary>
    /// The one token maker: signs a bearer token with the key, issuer, audience and expiry in settings.
    /// </summary>
    public class JwtTokenGenerator
    {
        private readonly IConfiguration _configuration;

        public JwtTokenGenerator(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public static SymmetricSecurityKey SigningKey(IConfiguration configuration) =>
            new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuration["Jwt:Key"]));

        public JwtTokenResult GenerateJwtToken(string ipAddress, string roleName, string deviceType, string roleRefId)
        {
            // Expiry is UTC now plus Jwt:ExpiryMinutes; a missing setting reads as 0, which makes
            // the expiry the current moment.
            var expires = DateTime.UtcNow.AddMinutes(_configuration.GetValue<int>("Jwt:ExpiryMinutes"));
            // Null arguments become empty strings, since a Claim value may not be null.
            var claims = new[]
            {
                new Claim(ClaimTypes.NameIdentifier, roleRefId ?? ""),
                new Claim(ClaimTypes.Role, roleName ?? ""),
                new Claim("device_type", deviceType ?? ""),
                new Claim("ip_address", ipAddress ?? "")
            };
            var token = new JwtSecurityToken(
                _configuration["Jwt:Issuer"],
                _configuration["Jwt:Audience"],
                claims,
                expires: expires,
                signingCredentials: new SigningCredentials(SigningKey(_configuration), SecurityAlgorithms.HmacSha256));
            // The same expires value goes into the token and into ExpiresAtUtc, so callers see
            // exactly the expiry the token carries.
            return new JwtTokenResult { Token = new JwtSecurityTokenHandler().WriteToken(token), ExpiresAtUtc = expires };
        }
    }
}
