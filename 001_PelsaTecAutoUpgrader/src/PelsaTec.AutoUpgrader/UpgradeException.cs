using System;

namespace PelsaTec.AutoUpgrader
{
	public class UpgradeException:Exception
	{
        public UpgradeException(string message)
            : base(message) { }
	}
}
