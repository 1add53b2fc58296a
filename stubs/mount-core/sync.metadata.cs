// Stand-in for the core library's sync metadata store contract (ch.iterate.mountainduck.sync.metadata):
// values per local file and key, kept by the program in NTFS alternate data streams.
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

        MetadataStorage open();

        void close();

        void destroy();

        void delete(object file, Key key);

        java.nio.ByteBuffer get(object file, Key key);

        void set(object file, Key key, java.nio.ByteBuffer value);

        java.util.Set list(Key key);
    }
}
