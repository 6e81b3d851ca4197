/* Nadomestek odjemalske knjižnice Google Apps in njenega strežnika: domena
   je v datoteki XML (DomainFile.cs). Uporabniški računi domene. */
using System;
using System.Xml.Linq;

namespace Google.GData.Apps
{
    public class AppsService
    {
        private string domain, userName, password;

        /* Prijava skrbnika domene; napačna se zavrne takoj */
        public AppsService(string domain, string userName, string password)
        {
            this.domain = domain;
            this.userName = userName;
            this.password = password;
            DomainFile.Open(domain, userName, password);
        }

        public UserEntry RetrieveUser(string userName)
        {
            // Each call reopens the local XML file and repeats the administrator check, so the
            // values come straight from the file. The real service requests them from Google's
            // servers instead.
            XElement user = DomainFile.Open(domain, this.userName, password).User(userName);
            return new UserEntry
            {
                Name = new NameElement { GivenName = (string)user.Attribute("givenName"), FamilyName = (string)user.Attribute("familyName") },
                Login = new LoginElement { UserName = userName, Password = (string)user.Attribute("password"), Suspended = (bool)user.Attribute("suspended") }
            };
        }

        public void SuspendUser(string userName)
        {
            UserEntry user = RetrieveUser(userName);
            user.Login.Suspended = true;
            UpdateUser(user);
        }

        public void RestoreUser(string userName)
        {
            UserEntry user = RetrieveUser(userName);
            user.Login.Suspended = false;
            UpdateUser(user);
        }

        /* Zapiše ime, geslo in stanje uporabnika nazaj v domeno */
        public void UpdateUser(UserEntry entry)
        {
            DomainFile file = DomainFile.Open(domain, userName, password);
            XElement user = file.User(entry.Login.UserName);
            user.SetAttributeValue("givenName", entry.Name.GivenName);
            user.SetAttributeValue("familyName", entry.Name.FamilyName);
            user.SetAttributeValue("password", entry.Login.Password);
            user.SetAttributeValue("suspended", entry.Login.Suspended);
            file.Save();
        }
    }

    public class UserEntry
    {
        public NameElement Name;
        public LoginElement Login;
    }

    public class NameElement
    {
        public string GivenName, FamilyName;
    }

    public class LoginElement
    {
        public string UserName, Password;
        public bool Suspended;
    }

    public class AppsException : Exception
    {
        public string ErrorCode;

        public AppsException(string errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
