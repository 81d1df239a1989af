/*
 * Holds the built-in type system as static fields: one denoter object per primitive type, a named
 * type declaration for five of them, and a table of binary operator signatures over those types.
 * Each declaration reuses the denoter instances defined at the top instead of creating its own, so
 * every String operand, result and declaration refers to the same StringType object. Signatures
 * are separate fields per operand-type pairing, and many fields share one symbol; + alone has
 * eleven. No instance state exists.
 */
using System;
using Odra.SBQL.AbstractSyntax.Declarations;

namespace Odra.SBQL.Engine.Stack
{
	public class StdEnvironment
	{
		/// <summary>
		/// C# runs static field initializers in textual order, so these denoters must stay above
		/// every declaration that uses them; a declaration moved above them would capture null
		/// instead of the denoter.
		/// </summary>
		public static TypeDenoter StringType = new StringTypeDenoter();
		public static TypeDenoter IntegerType = new IntegerTypeDenoter();
		public static TypeDenoter BooleanType = new BooleanTypeDenoter();
		public static TypeDenoter RealType = new RealTypeDenoter();
		public static TypeDenoter BinaryType = new BinaryTypeDenoter();
		/// <summary>
		/// Void has a denoter but, unlike the five value types, no TypeDeclaration below.
		/// </summary>
		public static TypeDenoter Void = new VoidDenoter();
		/// <summary>
		/// Each declaration pairs a textual type name with the shared denoter above, for example
		/// "Integer" with IntegerType.
		/// </summary>
		public static TypeDeclaration StringDecl = new TypeDeclaration("String", StringType);
		public static TypeDeclaration IntegerDecl = new TypeDeclaration("Integer", IntegerType);
		public static TypeDeclaration BooleanDecl = new TypeDeclaration("Boolean", BooleanType);
		public static TypeDeclaration RealDecl = new TypeDeclaration("Real", RealType);
		public static TypeDeclaration BinaryDecl = new TypeDeclaration("Binary", BinaryType);
		/// <summary>
		/// The first argument is the operator symbol, the second and fourth are the left and right
		/// operand types, and the last is the result type; the third and fifth are null unless the
		/// operand types differ. The logical operators accept only Boolean on both sides, and no
		/// mixed form exists.
		/// </summary>
		public static BinaryOperatorDeclaration AndBoolBoolDecl = new BinaryOperatorDeclaration("and", BooleanType, null, BooleanType, null, BooleanType);
		public static BinaryOperatorDeclaration OrBoolBoolDecl = new BinaryOperatorDeclaration("or", BooleanType, null, BooleanType, null, BooleanType);
		/// <summary>
		/// Integer % Integer yields Integer, but as soon as either operand is Real the declared
		/// result is Real.
		/// </summary>
		public static BinaryOperatorDeclaration ModuloIntIntDecl = new BinaryOperatorDeclaration("%", IntegerType, null, IntegerType, null, IntegerType); 
		public static BinaryOperatorDeclaration ModuloRealRealDecl = new BinaryOperatorDeclaration("%", RealType, null, RealType, null, RealType); 
		/// <summary>
		/// In each mixed pairing, the extra slot right after the Integer operand holds RealType and
		/// the other extra slot stays null: IntReal sets the third argument, RealInt the fifth.
		/// Same-type pairings leave both null.
		/// </summary>
		public static BinaryOperatorDeclaration ModuloIntRealDecl = new BinaryOperatorDeclaration("%", IntegerType, RealType, RealType, null, RealType); 
		public static BinaryOperatorDeclaration ModuloRealIntDecl = new BinaryOperatorDeclaration("%", RealType, null, IntegerType, RealType, RealType); 
		/// <summary>
		/// Unlike %, *, + and -, Integer / Integer is declared to yield Real, so an expression like
		/// 7 / 2 is typed Real rather than Integer.
		/// </summary>
		public static BinaryOperatorDeclaration DivideIntIntDecl = new BinaryOperatorDeclaration("/", IntegerType, null, IntegerType, null, RealType); 
		public static BinaryOperatorDeclaration DivideRealRealDecl = new BinaryOperatorDeclaration("/", RealType, null, RealType, null, RealType); 
		public static BinaryOperatorDeclaration DivideIntRealDecl = new BinaryOperatorDeclaration("/", IntegerType, RealType, RealType, null, RealType); 
		public static BinaryOperatorDeclaration DivideRealIntDecl = new BinaryOperatorDeclaration("/", RealType, null, IntegerType, RealType, RealType); 
		/// <summary>
		/// Multiplication follows the same four numeric pairings as %, with Integer only when both
		/// sides are Integer.
		/// </summary>
		public static BinaryOperatorDeclaration TimesIntIntDecl = new BinaryOperatorDeclaration("*", IntegerType, null, IntegerType, null, IntegerType); 
		public static BinaryOperatorDeclaration TimesRealRealDecl = new BinaryOperatorDeclaration("*", RealType, null, RealType, null, RealType); 
		public static BinaryOperatorDeclaration TimesIntRealDecl = new BinaryOperatorDeclaration("*", IntegerType, RealType, RealType, null, RealType); 
		public static BinaryOperatorDeclaration TimesRealIntDecl = new BinaryOperatorDeclaration("*", RealType, null, IntegerType, RealType, RealType);
		public static BinaryOperatorDeclaration MinusIntIntDecl = new BinaryOperatorDeclaration("-", IntegerType, null, IntegerType, null, IntegerType); 
		public static BinaryOperatorDeclaration MinusRealRealDecl = new BinaryOperatorDeclaration("-", RealType, null, RealType, null, RealType); 
		public static BinaryOperatorDeclaration MinusIntRealDecl = new BinaryOperatorDeclaration("-", IntegerType, RealType, RealType, null, RealType); 
		public static BinaryOperatorDeclaration MinusRealIntDecl = new BinaryOperatorDeclaration("-", RealType, null, IntegerType, RealType, RealType);
		/// <summary>
		/// These eleven + signatures cover numeric addition and String concatenation, with Integer,
		/// Real or Boolean allowed on either side of a String; in each mixed String form the
		/// non-String operand's extra slot holds StringType. Boolean appears only next to String,
		/// so Boolean + Boolean has no signature.
		/// </summary>
		public static BinaryOperatorDeclaration PlusIntIntDecl = new BinaryOperatorDeclaration("+", IntegerType, null, IntegerType, null, IntegerType); 
		public static BinaryOperatorDeclaration PlusStrStrDecl = new BinaryOperatorDeclaration("+", StringType, null, StringType, null, StringType); 
		public static BinaryOperatorDeclaration PlusRealRealDecl = new BinaryOperatorDeclaration("+", RealType, null, RealType, null, RealType); 
		public static BinaryOperatorDeclaration PlusIntRealDecl = new BinaryOperatorDeclaration("+", IntegerType, RealType, RealType, null, RealType); 
		public static BinaryOperatorDeclaration PlusRealIntDecl = new BinaryOperatorDeclaration("+", RealType, null, IntegerType, RealType, RealType);
		public static BinaryOperatorDeclaration PlusIntStrDecl = new BinaryOperatorDeclaration("+", IntegerType, StringType, StringType, null, StringType); 
		public static BinaryOperatorDeclaration PlusStrIntDecl = new BinaryOperatorDeclaration("+", StringType, null, IntegerType, StringType, StringType); 
		public static BinaryOperatorDeclaration PlusRealStrDecl = new BinaryOperatorDeclaration("+", RealType, StringType, StringType, null, StringType); 
		public static BinaryOperatorDeclaration PlusStrRealDecl = new BinaryOperatorDeclaration("+", StringType, null, RealType, StringType, StringType); 
		public static BinaryOperatorDeclaration PlusBoolStrDecl = new BinaryOperatorDeclaration("+", BooleanType, StringType, StringType, null, StringType); 
		public static BinaryOperatorDeclaration PlusStrBoolDecl = new BinaryOperatorDeclaration("+", StringType, null, BooleanType, StringType, StringType);
		/// <summary>
		/// The four ordering operators (&lt;, &gt;, &lt;=, &gt;=) each cover only the Integer and
		/// Real pairings and always yield Boolean; String and Boolean operands have no ordering
		/// signature here.
		/// </summary>
		public static BinaryOperatorDeclaration LowerIntIntDecl = new BinaryOperatorDeclaration("<", IntegerType, null, IntegerType, null, BooleanType); 
		public static BinaryOperatorDeclaration LowerRealRealDecl = new BinaryOperatorDeclaration("<", RealType, null, RealType, null, BooleanType); 
		public static BinaryOperatorDeclaration LowerIntRealDecl = new BinaryOperatorDeclaration("<", IntegerType, RealType, RealType, null, BooleanType); 
		public static BinaryOperatorDeclaration LowerRealIntDecl = new BinaryOperatorDeclaration("<", RealType, null, IntegerType, RealType, BooleanType);
		public static BinaryOperatorDeclaration GreaterIntIntDecl = new BinaryOperatorDeclaration(">", IntegerType, null, IntegerType, null, BooleanType); 
		public static BinaryOperatorDeclaration GreaterRealRealDecl = new BinaryOperatorDeclaration(">", RealType, null, RealType, null, BooleanType); 
		public static BinaryOperatorDeclaration GreaterIntRealDecl = new BinaryOperatorDeclaration(">", IntegerType, RealType, RealType, null, BooleanType); 
		public static BinaryOperatorDeclaration GreaterRealIntDecl = new BinaryOperatorDeclaration(">", RealType, null, IntegerType, RealType, BooleanType);
		public static BinaryOperatorDeclaration LowerEqualsIntIntDecl = new BinaryOperatorDeclaration("<=", IntegerType, null, IntegerType, null, BooleanType); 
		public static BinaryOperatorDeclaration LowerEqualsRealRealDecl = new BinaryOperatorDeclaration("<=", RealType, null, RealType, null, BooleanType); 
		public static BinaryOperatorDeclaration LowerEqualsIntRealDecl = new BinaryOperatorDeclaration("<=", IntegerType, RealType, RealType, null, BooleanType); 
		public static BinaryOperatorDeclaration LowerEqualsRealIntDecl = new BinaryOperatorDeclaration("<=", RealType, null, IntegerType, RealType, BooleanType);
		public static BinaryOperatorDeclaration GreaterEqualsIntIntDecl = new BinaryOperatorDeclaration(">=", IntegerType, null, IntegerType, null, BooleanType); 
		public static BinaryOperatorDeclaration GreaterEqualsRealRealDecl = new BinaryOperatorDeclaration(">=", RealType, null, RealType, null, BooleanType); 
		public static BinaryOperatorDeclaration GreaterEqualsIntRealDecl = new BinaryOperatorDeclaration(">=", IntegerType, RealType, RealType, null, BooleanType); 
		public static BinaryOperatorDeclaration GreaterEqualsRealIntDecl = new BinaryOperatorDeclaration(">=", RealType, null, IntegerType, RealType, BooleanType);
		/// <summary>
		/// Equality adds String = String and Boolean = Boolean to the four numeric pairings but
		/// declares no mixed String or Boolean form, so String = Integer matches none of these
		/// signatures.
		/// </summary>
		public static BinaryOperatorDeclaration EqualsIntIntDecl = new BinaryOperatorDeclaration("=", IntegerType, null, IntegerType, null, BooleanType); 
		public static BinaryOperatorDeclaration EqualsRealRealDecl = new BinaryOperatorDeclaration("=", RealType, null, RealType, null, BooleanType); 
		public static BinaryOperatorDeclaration EqualsStrStrDecl = new BinaryOperatorDeclaration("=", StringType, null, StringType, null, BooleanType); 
		public static BinaryOperatorDeclaration EqualsBoolBoolDecl = new BinaryOperatorDeclaration("=", BooleanType, null, BooleanType, null, BooleanType); 
		public static BinaryOperatorDeclaration EqualsIntRealDecl = new BinaryOperatorDeclaration("=", IntegerType, RealType, RealType, null, BooleanType); 
		public static BinaryOperatorDeclaration EqualsRealIntDecl = new BinaryOperatorDeclaration("=", RealType, null, IntegerType, RealType, BooleanType);
		
		/// <summary>
		/// &lt;&gt; mirrors the six = signatures one for one, with the same operand pairings, the
		/// same extra slots and a Boolean result.
		/// </summary>
		public static BinaryOperatorDeclaration NotEqualsIntIntDecl = new BinaryOperatorDeclaration("<>", IntegerType, null, IntegerType, null, BooleanType);
		public static BinaryOperatorDeclaration NotEqualsRealRealDecl = new BinaryOperatorDeclaration("<>", RealType, null, RealType, null, BooleanType);
		public static BinaryOperatorDeclaration NotEqualsStrStrDecl = new BinaryOperatorDeclaration("<>", StringType, null, StringType, null, BooleanType);
		public static BinaryOperatorDeclaration NotEqualsBoolBoolDecl = new BinaryOperatorDeclaration("<>", BooleanType, null, BooleanType, null, BooleanType);
		public static BinaryOperatorDeclaration NotEqualsIntRealDecl = new BinaryOperatorDeclaration("<>", IntegerType, RealType, RealType, null, BooleanType);
		public static BinaryOperatorDeclaration NotEqualsRealIntDecl = new BinaryOperatorDeclaration("<>", RealType, null, IntegerType, RealType, BooleanType);

		/// <summary>
		/// Every member is static, so an instance carries no state and constructing one changes
		/// nothing.
		/// </summary>
		public StdEnvironment()
		{
		}
	}
}
