// Stand-in for the platform SDK's callback receiver (NortatorSDK), written for this project; the
// sign-in stand-in answers directly, so nothing is received here.
using UnityEngine;

public class NortatorController : MonoBehaviour
{
}
