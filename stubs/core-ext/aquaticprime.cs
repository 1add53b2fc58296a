// Stand-in for the core library's licence-key checks (ch.cyberduck.core.aquaticprime). No signing
// key exists here, so no licence ever verifies: LicenseFactory.find() yields the "no licence"
// object, a key file is read but fails verification, and the trial-key service always refuses.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core.aquaticprime
{
    public interface LicenseVerifierCallback
    {
        void failure(InvalidLicenseException failure);
    }

    public interface LicenseVerifier
    {
        bool verify(LicenseVerifierCallback callback);
    }

    public interface License : LicenseVerifier
    {
        string getValue(string property);
        string getEntitlement();
    }

    public class InvalidLicenseException : BackgroundException
    {
        public InvalidLicenseException(string message, string detail) : base(message, detail)
        {
        }
    }

    /// <summary>Ignores failures: used where verification must stay silent.</summary>
    public class DisabledLicenseVerifierCallback : LicenseVerifierCallback
    {
        public void failure(InvalidLicenseException failure)
        {
        }
    }

    /// <summary>Passes only when every verifier passes; the first failure stops the chain.</summary>
    public class LicenseVerifierChain : LicenseVerifier
    {
        private readonly LicenseVerifier[] verifiers;

        public LicenseVerifierChain(LicenseVerifier[] verifiers)
        {
            this.verifiers = verifiers;
        }

        public bool verify(LicenseVerifierCallback callback)
        {
            return verifiers.All(v => v.verify(callback));
        }
    }

    /// <summary>An upgrade is accepted only for a licence that itself verifies.</summary>
    public class UpgradeLicenseVerifier : LicenseVerifier
    {
        private readonly License license;

        public UpgradeLicenseVerifier(License license)
        {
            this.license = license;
        }

        public bool verify(LicenseVerifierCallback callback)
        {
            return license.verify(callback);
        }
    }

    /// <summary>
    /// A licence read from a key file (a property list of key and string pairs). Without a public
    /// key its signature cannot be checked, so it never verifies.
    /// </summary>
    public class KeyLicense : License
    {
        private readonly string name;
        private readonly Dictionary<string, string> values;

        public KeyLicense(string name, Dictionary<string, string> values)
        {
            this.name = name;
            this.values = values;
        }

        public string getValue(string property)
        {
            return values.TryGetValue(property, out string value) ? value : null;
        }

        public string getEntitlement()
        {
            return getValue("Name") ?? getValue("Email") ?? "Not registered";
        }

        public bool verify(LicenseVerifierCallback callback)
        {
            callback.failure(name == null
                ? new InvalidLicenseException("No registration key found", "No registration key is installed.")
                : new InvalidLicenseException($"Invalid registration key {name}", "No key to verify the signature is available."));
            return false;
        }

        public override string ToString()
        {
            return name == null ? "No license" : $"License {name} ({getEntitlement()})";
        }
    }

    public static class LicenseFactory
    {
        /// <summary>No registration key is installed: the licence without a file.</summary>
        public static License find()
        {
            return new KeyLicense(null, new Dictionary<string, string>());
        }

        /// <summary>Reads the key file; an unreadable file gives a licence without values.</summary>
        public static License get(Local file)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            try
            {
                XElement dict = XDocument.Load(file.getAbsolute()).Descendants("dict").First();
                foreach (XElement key in dict.Elements("key"))
                {
                    if (key.NextNode is XElement value)
                    {
                        values[key.Value] = value.Value;
                    }
                }
            }
            catch (System.Exception)
            {
                values.Clear();
            }
            return new KeyLicense(file.getName(), values);
        }
    }

    /// <summary>Requests a trial key. No key server exists, so every request is refused.</summary>
    public class TrialKeyLicenseService
    {
        public interface Callback
        {
            void failure(InvalidLicenseException failure);
        }

        public TrialKeyLicenseService(Controller controller)
        {
        }

        public void install(Callback callback)
        {
            callback.failure(new InvalidLicenseException("Trial key request failed", "No trial key service is available."));
        }
    }
}
