using Xunit;

namespace SymeNia.Tests
{
    public class PasswordTests
    {
        public PasswordTests()
        {
            TestDatabase.Fresh();
        }

        [Fact]
        public void ChangedPasswordReplacesTheOldOne()
        {
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                var user = unitOfWork.UserRepository.GetById(1);
                // The new password is stored as a hash, and the old one, 8, must stop working.
                user.Password = Utilities.HashPassword("new-pass");
                unitOfWork.UserRepository.Update(user);
                unitOfWork.UserRepository.Save();
            }
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                Assert.True(unitOfWork.UserRepository.Login("new-pass"));
                Assert.False(unitOfWork.UserRepository.Login("8"));
            }
        }

        [Fact]
        public void PasswordKeptAsPlainTextByAnOlderVersionStillOpens()
        {
            // A plain stored value is still accepted, but only for the same text. A hash-shaped
            // input that wraps it is not.
            TestDatabase.Execute("Maindb", "UPDATE User SET Password = '8' WHERE ID = 1");
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                Assert.True(unitOfWork.UserRepository.Login("8"));
                Assert.False(unitOfWork.UserRepository.Login("pbkdf2$8"));
            }
        }
    }
}
