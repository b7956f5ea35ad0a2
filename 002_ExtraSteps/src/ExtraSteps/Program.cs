/*
 * Parses key=value command-line arguments and, only when the extra-steps state argument equals the
 * install value, removes earlier product versions. The process exits with 1 if that removal fails
 * and 0 otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using SnagitBA;

namespace ExtraSteps
{
    class Program
    {
        private static int Main(string[] args)
        {
            var argMap = new Dictionary<string, string>();
            args.ToList().ForEach(a =>
            {
                var pair = a.Split('=');
                // Arguments with no '=' or more than one are ignored; a repeated key makes Add
                // throw.
                if (pair.Count() == 2)
                {
                    argMap.Add(pair[0], pair[1]);
                }
            });

            // On install, detect old versions and remove them.
            if (argMap.ContainsKey(Constants.ExtraStepsState) &&
                argMap[Constants.ExtraStepsState] == Constants.ExtraStepsInstallState &&
                PreviousSnagitDetection.DetectAndUninstallPreviousVersions() == false)
            {
                return 1;
            }

            return 0;
        }
    }
}
