using System.Collections.Generic;

// The state the scripts share.
public static class Est
{
    public static Interface inter;
    public static Main main;
    public static Server server = new Server();

    public static string tela;
    public static bool treino, paused, onFocus, faceInit, faceMe;
    public static int tema, id, numPergunta, tempPontos, pontos, respCerta, numAcertosSeguidos, numForcaMaxima, numBalls;

    // The three goals of the match, as indices into Conquistas.conquistas, and which are won.
    public static int[] conquistasAtuais = new int[0];
    public static bool[] conquistasAtuaisVencidas = new bool[0];

    // One entry per question of the match.
    public static List<int> numAcertos, numErros, numEstrelas, numPontos, numLancamentos;
}
