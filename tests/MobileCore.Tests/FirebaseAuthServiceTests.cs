using System;
using System.IO;
using System.Reactive.Linq;
using EvriNor.Mobile.Core.Platforms.Android.Services;
using EvriNor.Mobile.Core.Platforms.Android.Views.Initializers;
using EvriNor.Mobile.Core.Exceptions;
using EvriNor.Mobile.Core.Services;
using Firebase.Auth;
using Xunit;

namespace MobileCore.Tests
{
    public class FirebaseAuthServiceTests : IDisposable
    {
        private readonly string _usersFile = Path.GetTempFileName();
        private readonly FirebaseAuth _firebaseAuth;

        public FirebaseAuthServiceTests()
        {
            File.WriteAllText(_usersFile,
                "[{ \"uid\": \"u1\", \"email\": \"anna@example.com\", \"password\": \"secret\", \"displayName\": \"Anna\" }]");
            _firebaseAuth = new FirebaseAuth(_usersFile);
        }

        public void Dispose() => File.Delete(_usersFile);

        [Fact]
        public void SignInAcceptsAKnownUserAndSignOutForgetsIt()
        {
            var service = new FirebaseAuthService(_firebaseAuth);

            var user = service.Login(" Anna@example.com", "secret").Wait();
            var signedInEmail = service.CurrentUserEmail;
            var token = new AuthTokenService(_firebaseAuth).GetToken().Wait();
            service.Logout().Wait();

            Assert.Equal("Anna", user.Name);
            Assert.Equal("anna@example.com", signedInEmail);
            Assert.Equal("u1", token);
            Assert.Null(service.CurrentUserEmail);
            Assert.Null(new AuthTokenService(_firebaseAuth).GetToken().Wait());
        }

        [Theory]
        [InlineData("anna@example.com", "wrong")]
        [InlineData("nobody@example.com", "secret")]
        public void SignInRefusesAWrongPasswordOrAnUnknownUser(string username, string password)
        {
            var service = new FirebaseAuthService(_firebaseAuth);

            Assert.Throws<InvalidCredentialsException>(() => service.Login(username, password).Wait());
            Assert.Null(service.CurrentUserEmail);
        }

        [Fact]
        public void PasswordResetRefusesAnUnknownUser()
        {
            var service = new FirebaseAuthService(_firebaseAuth);

            service.ResetPassword("anna@example.com").Wait();
            Assert.Throws<InvalidCredentialsException>(() => service.ResetPassword("nobody@example.com").Wait());
        }
    }
}
