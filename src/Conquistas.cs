/*
 * Keeps the game's fixed list of achievements, each a Hashtable with the same five keys made by
 * one helper, so other code looks entries up by array index and key name. Each entry holds a
 * display name, a sprite name, the kind of count and one or two numbers.
 */
using System.Collections;

// The achievements. "type" says what Main.TestaConquistas counts, "numA" is the goal and "numB" how
// many recent questions estrelaP and pontosP add up. A goal won is saved as "conq" + its index.
public static class Conquistas
{
    /// <summary>
    /// An entry's position is its index everywhere, in conquistasAtuais and in what is saved, so
    /// new entries go at the end; moving one would change which achievement an old save refers to.
    /// </summary>
    public static Hashtable[] conquistas = {
        Conquista("Acerte 1 cesta", "acerte-1-cesta", "acertar", 1),
        Conquista("Acerte 10 cestas", "acerte-10-cestas", "acertar", 10),
        Conquista("Acerte 30 cestas", "acerte-30-cestas", "acertar", 30),
        Conquista("Erre 3 cestas", "erre-3-cestas", "errar", 3),
        Conquista("Ganhe 1 estrela", "ganhe-1-estrela", "estrela", 1),
        Conquista("Ganhe 10 estrelas", "ganhe-10-estrelas", "estrela", 10),
        Conquista("Faça 300 pontos", "faca-300-pontos", "pontos", 300),
        Conquista("Faça 1000 pontos", "faca-1000-pontos", "pontos", 1000),
        Conquista("Faça 3000 pontos", "faca-3000-pontos", "pontos", 3000),
        Conquista("Lance 5 bolas", "lance-5-bolas", "jogar", 5),
        Conquista("Lance 30 bolas", "lance-30-bolas", "jogar", 30),
        Conquista("Ganhe 3 estrelas numa pergunta", "estrelas-pergunta", "estrelaP", 3, 1),
        Conquista("Ganhe 6 estrelas em 2 perguntas", "estrelas-2-perguntas", "estrelaP", 6, 2),
        Conquista("Faça 500 pontos numa pergunta", "pontos-pergunta", "pontosP", 500, 1),
        Conquista("Faça 1000 pontos em 3 perguntas", "pontos-3-perguntas", "pontosP", 1000, 3),
        Conquista("Acerte 3 cestas seguidas", "acerte-x-cestas-seguidas", "acertarS", 3),
        Conquista("Lance com força máxima", "forca-maxima", "forca", 1),
        Conquista("Lance 5 vezes com força máxima", "forca-maxima-5", "forca", 5),
        Conquista("Erre 10 cestas", "erre-10-cestas", "errar", 10),
        Conquista("Ganhe 30 estrelas", "ganhe-30-estrelas", "estrela", 30),
    };

    static Hashtable Conquista(string nome, string sprite, string type, int numA, int numB = 0)
    {
        // numB stays 0 for entries not tied to recent questions; numA and numB go in as boxed
        // ints, so they come back out of the table as object.
        return new Hashtable { { "nome", nome }, { "sprite", sprite }, { "type", type }, { "numA", numA }, { "numB", numB } };
    }
}
