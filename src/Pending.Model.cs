// Temporary: the types of other parts that the model calls, until their branches have them.
using System;
using System.Collections.Generic;

public partial class CUI : UnityEngine.MonoBehaviour { }
