using UnityEngine;

public partial class Perguntas : MonoBehaviour {
}
