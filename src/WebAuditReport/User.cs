/*
 * Serializable user record holding a type, a name and an integer ID. The constructors without an
 * ID set the type to OBNEVIO_USER and draw the ID from one shared Random under a lock, so these
 * IDs can repeat.
 */
using System;
using System.Xml.Serialization;
using ComponentArt.Charting.Drawing.Charts;


namespace WebAuditReport
{
    [Serializable()]
    public class User
    {
        public UserType type ;
        public string name ;
        public readonly int id;
        static private Random rand = new Random();

        public User()
        {
            type = UserType.OBNEVIO_USER;
            lock (rand) id = rand.Next(); //cheeseball semi-unique key.
        }

        public User( string name)
            : this()
        {
            this.name = name;
        }

        /// <summary>
        /// Type is left at UserType's default value.
        /// </summary>
        public User(string name, int id)
        {
            this.name = name;
            this.id = id;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
