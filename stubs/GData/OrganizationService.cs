/* Nadomestek odjemalske knjižnice Google Apps in njenega strežnika: domena
   je v datoteki XML (DomainFile.cs). Organizacijske enote domene. */
using System;
using System.Linq;
using System.Xml.Linq;
using Google.GData.Extensions.Apps;

namespace Google.GData.Apps
{
    public class OrganizationService
    {
        private string domain, userName, password;

        /// <summary>
        /// applicationName is ignored here. The real service passes it along with its requests to
        /// identify the client.
        /// </summary>
        public OrganizationService(string domain, string applicationName)
        {
            this.domain = domain;
        }

        public void setUserCredentials(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
        }

        /* Vnos stranke: [0] domena, [1] ID stranke */
        public AppsExtendedEntry RetrieveCustomerId(string domain)
        {
            XElement file = DomainFile.Open(domain, userName, password).Domain;
            return new AppsExtendedEntry(domain, (string)file.Attribute("customerId"));
        }

        /* Vnosi enot: [0] prazen opis, [1] pot nadrejene enote, [2] ime, [3] pot */
        public AppsExtendedFeed RetrieveAllOrganizationUnits(string customerId)
        {
            DomainFile file = DomainFile.Open(domain, userName, password).Customer(customerId);
            return new AppsExtendedFeed(file.Domain.Elements("orgUnit").Select(u => new AppsExtendedEntry(
                "", (string)u.Attribute("parentPath"), (string)u.Attribute("name"), (string)u.Attribute("path"))));
        }

        /* Vnosi uporabnikov enote: [0] e-naslov, [1] pot enote */
        public AppsExtendedFeed RetrieveAllOrganizationUsersByOrgUnit(string customerId, string orgUnitPath)
        {
            DomainFile file = DomainFile.Open(domain, userName, password).Customer(customerId);
            return new AppsExtendedFeed(file.Domain.Elements("user")
                .Where(u => (string)u.Attribute("orgUnitPath") == orgUnitPath)
                .Select(u => new AppsExtendedEntry((string)u.Attribute("userName") + "@" + domain, orgUnitPath)));
        }

        /* Premakne uporabnika v enoto orgUnitPath */
        public void UpdateOrganizationUser(string customerId, string userEmail, string orgUnitPath, string oldOrgUnitPath)
        {
            DomainFile file = DomainFile.Open(domain, userName, password).Customer(customerId);
            file.User(userEmail.Split('@')[0]).SetAttributeValue("orgUnitPath", orgUnitPath);
            file.Save();
        }
    }
}
