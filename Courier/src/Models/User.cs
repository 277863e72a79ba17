/*
 * Holds a user's name, first and last name and Freemium flag; all are settable.
 */
namespace Courier.Models
{
    public class User
    {
        public string Name { get; set; }

        public bool Freemium { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
