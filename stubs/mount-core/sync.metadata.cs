// Stand-in for the core library's sync metadata store contract (ch.iterate.mountainduck.sync.metadata):
// the program keeps values per local file and key in NTFS alternate data streams; nothing here
// calls the store, so the contract holds only the key.
namespace ch.iterate.mountainduck.sync.metadata
{
    public interface MetadataStorage
    {
        /// <summary>A metadata entry's name; its text names the stream that holds it.</summary>
        public sealed class Key
        {
            private readonly string name;

            public Key(string name)
            {
                this.name = name;
            }

            public override string ToString() => name;
        }
    }
}
