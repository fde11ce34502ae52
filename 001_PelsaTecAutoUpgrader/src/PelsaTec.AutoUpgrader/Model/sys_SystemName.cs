/*
 * Holds a system ID and a name as two settable strings.
 */
namespace PelsaTec.AutoUpgrader.Model
{
    public class sys_SystemName
    {
        public string SystemID { get; set; }

        public string SystemName { get; set; }

        public override string ToString()
        {
            // A null part concatenates as empty, so a null SystemID gives "|Name".
            return this.SystemID + "|" + SystemName;
        }
    }
}
