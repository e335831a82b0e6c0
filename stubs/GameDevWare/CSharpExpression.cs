// Stand-in for GameDevWare.Dynamic.Expressions (CSharpExpression): C# expressions evaluated by DynamicExpresso.
using DynamicExpresso;

namespace GameDevWare.Dynamic.Expressions.CSharp
{
    public static class CSharpExpression
    {
        public static T Evaluate<T>(string expression)
        {
            return new Interpreter().Eval<T>(expression);
        }
    }
}
