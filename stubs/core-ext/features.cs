// Stand-in for the core library's protocol feature interfaces (ch.cyberduck.core.features) that
// the program asks a filesystem for: home folder, regions, quota and shares.
namespace ch.cyberduck.core.features
{
    public interface Home
    {
        Path find();
    }

    public interface Location
    {
        public static readonly Name unknown = new Name("unknown");

        /// <summary>A region by its identifier; two names are equal when their identifiers are.</summary>
        public class Name
        {
            private readonly string identifier;

            public Name(string identifier)
            {
                this.identifier = identifier;
            }

            public string getIdentifier() => identifier;

            public bool equals(object other) => other is Name name && name.identifier == identifier;

            public override bool Equals(object other) => equals(other);

            public override int GetHashCode() => identifier?.GetHashCode() ?? 0;

            public override string ToString() => identifier;
        }

        /// <summary>The regions (a set of Name) offered for a container below the given path.</summary>
        java.util.Set getLocations(Path file);

        Name getDefault(Path file);
    }

    public interface Quota
    {
        public class Space
        {
            public readonly java.lang.Long used;
            public readonly java.lang.Long available;

            public Space(java.lang.Long used, java.lang.Long available)
            {
                this.used = used;
                this.available = available;
            }
        }
    }

    public interface Share
    {
        /// <summary>Asked whom to share with; disabled asks nobody.</summary>
        public interface ShareeCallback
        {
            public static readonly ShareeCallback disabled = new DisabledShareeCallback();
        }

        public class DisabledShareeCallback : ShareeCallback
        {
        }
    }
}
