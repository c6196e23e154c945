/*
 * Holds one public flag and has no behaviour of its own.
 */
using MiniJSON;



public class Kakao

{
    public bool is_kakao_special;



    public Kakao()

    {
    }

}
