using System.Collections.Generic;
using System.ComponentModel;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Background worker that carries a list of values between the starter and the work (the work
    /// adds its results to the same list).
    /// </summary>
    public class AVBackgroundWorker : BackgroundWorker
    {
        private readonly List<object> parameters = new List<object>();

        public List<object> Parameters { get { return parameters; } }
    }
}
