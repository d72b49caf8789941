// The messages the game sends to its server; each carries its values in order.
public class Mensagem
{
    public object[] valores;

    /// <summary>
    /// The values keep the order given; Server sends the first as p0, the next as p1 and so on,
    /// calling ToString on each, so none may be null.
    /// </summary>
    protected Mensagem(params object[] valores)
    {
        this.valores = valores;
    }
}

public class Conectarse_Facebook : Mensagem
{
    public Conectarse_Facebook(string idFacebook, string email, string nome, int tema) : base(idFacebook, email, nome, tema) { }
}

public class Conectarse_Localhost : Mensagem
{
    public Conectarse_Localhost(int id, int pontos, string conquistas, int tema) : base(id, pontos, conquistas, tema) { }
}

public class Save_Jogo : Mensagem
{
    public Save_Jogo(int id, int pontos, string conquistas, int tema) : base(id, pontos, conquistas, tema) { }
}

public class Facebook_Personalizar : Mensagem
{
    public Facebook_Personalizar(string cliente) : base(cliente) { }
}

/// <summary>
/// Server cuts the type name at the backtick, so this message goes as RankProt whatever A, B and C
/// are.
/// </summary>
public class RankProt<A, B, C> : Mensagem
{
    public RankProt(A id, B tipo, C tema) : base(id, tipo, tema) { }
}
