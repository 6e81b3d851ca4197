/* Nadomestek odjemalske knjižnice Google Apps in njenega strežnika. Domena
   (enote in uporabniki) je v datoteki XML, ki jo določa spremenljivka
   okolja GAPPS_DOMAIN_FILE, sicer domena.xml poleg programa. Vsaka
   sprememba se takoj zapiše nazaj v datoteko. */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Google.GData.Apps
{
    /* Datoteka domene: prijava, iskanje uporabnikov in zapis sprememb */
    internal class DomainFile
    {
        private string path;
        public XElement Domain;

        /* Prebere datoteko, če je domena njena in je uporabnik njen skrbnik
           s pravim geslom; sicer prijavo zavrne */
        public static DomainFile Open(string domain, string userName, string password)
        {
            string path = Environment.GetEnvironmentVariable("GAPPS_DOMAIN_FILE");
            if (String.IsNullOrEmpty(path))
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "domena.xml");
            DomainFile file = new DomainFile { path = path, Domain = XDocument.Load(path).Root };
            XElement admin = file.Domain.Elements("user").FirstOrDefault(u => (string)u.Attribute("userName") == userName);
            if ((string)file.Domain.Attribute("name") != domain || admin == null ||
                !(bool)admin.Attribute("admin") || (string)admin.Attribute("password") != password)
                throw new AppsException("BadAuthentication", "Sign-in refused: wrong domain, user name or password.");
            return file;
        }

        /* Preveri, da je ID stranke ID te domene */
        public DomainFile Customer(string customerId)
        {
            if ((string)Domain.Attribute("customerId") != customerId)
                throw new AppsException("InvalidCustomerId", "Unknown customer ID: " + customerId);
            return this;
        }

        public XElement User(string userName)
        {
            XElement user = Domain.Elements("user").FirstOrDefault(u => (string)u.Attribute("userName") == userName);
            if (user == null)
                throw new AppsException("EntityDoesNotExist", "User does not exist: " + userName);
            return user;
        }

        public void Save()
        {
            Domain.Document.Save(path);
        }
    }
}
