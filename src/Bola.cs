using UnityEngine;

// The script on the ball: it counts in Est.numBalls from the throw until it is gone, and scores
// the basket it enters, or a miss after 3 s.
public class Bola : MonoBehaviour
{
    bool lancada, terminou;
    float tempoNoAr;

    void Update()
    {
        if (!lancada && !rigidbody.isKinematic)
        {
            lancada = true;
            Est.numBalls++;
        }
        if (lancada && !terminou && (tempoNoAr += Time.deltaTime) >= 3f)
        {
            terminou = true;
            Est.main.ErrouBola();
            Destroy(gameObject);
        }
    }

    // The baskets are the objects named 0, 1 and 2, the ones Main finds as cestas.
    void OnTriggerEnter(Collider other)
    {
        int cesta;
        if (terminou || !int.TryParse(other.gameObject.name, out cesta)) return;
        terminou = true;
        Est.main.Acertou(cesta);
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (lancada) Est.numBalls--;
    }
}
