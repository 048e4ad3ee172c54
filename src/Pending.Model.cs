// Temporary: the types of other parts that the model calls, until their branches have them.
public partial class CUI : UnityEngine.MonoBehaviour { }
