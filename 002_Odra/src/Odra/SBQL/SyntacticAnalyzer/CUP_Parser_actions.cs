/*
 * Builds the SBQL syntax tree one parser reduction at a time. An LR parser from the CS_CUP runtime
 * passes a rule number, its symbol stack and the index of the top of that stack.
 * CUP_Parser_do_action then reads the matched right-hand-side symbols, builds a literal,
 * identifier, expression, statement, parameter or procedure node, and wraps it in a new Symbol.
 * That Symbol carries a nonterminal number and the source span of the whole rule. Nodes from
 * earlier reductions arrive as Symbol values and nest into later ones, so the tree grows bottom-up
 * into a Program, and rule 1 ends the parse by calling done_parsing.
 */
namespace Odra.SBQL.SyntacticAnalyzer
{
	using System;
	using System.Collections;
	using TUVienna.CS_CUP.Runtime;
	using Odra.SBQL.AbstractSyntax;
	using Odra.SBQL.AbstractSyntax.Expressions;
	using Odra.SBQL.AbstractSyntax.Terminals;
	using Odra.SBQL.AbstractSyntax.Declarations;
	using Odra.SBQL.AbstractSyntax.Statements;
  /// <summary>
  /// Holds the semantic action for every grammar rule in one switch. Apart from the stored parser
  /// reference it keeps no state between calls, so each reduction depends only on the stack
  /// contents and rule number passed in.
  /// </summary>
  public class CUP_Parser_actions {
    /// <summary>
    /// Set once by the constructor and never reassigned. The actions below work only on the parser
    /// object passed to each call.
    /// </summary>
    Parser my_parser;

    /// <summary>
    /// Only stores the reference and checks nothing, so a null parser is accepted here without
    /// complaint.
    /// </summary>
    public CUP_Parser_actions(Parser t_parser)
    {
      my_parser = t_parser;
    }

    /// <summary>
    /// Runs the action for rule CUP_Parser_act_num and returns the Symbol for that rule's left-hand
    /// side. CUP_Parser_top is the stack index of the rightmost symbol of the rule just matched.
    /// CUP_Parser_parser is used only by rule 1, to signal acceptance, and an unknown rule number
    /// throws.
    /// </summary>
    public Symbol CUP_Parser_do_action(
                 int CUP_Parser_act_num,
                 lr_parser CUP_Parser_parser,
                 System.Collections.Stack xstack1,
                 int CUP_Parser_top)
      {
      /* select the action based on the action number */
      TUVienna.CS_CUP.Runtime.mStack stack = new TUVienna.CS_CUP.Runtime.mStack(xstack1);
      // Every case assigns lhs and returns at once, so no case falls through into the next and the
      // switch needs no break statements.
      Symbol lhs;
      // Offsets work the same way in every case. elementAt(CUP_Parser_top - 0) is the rightmost
      // symbol of the rule, and each larger offset reaches one symbol further left, so a
      // three-symbol rule reads offsets 2, 1 and 0. Each Symbol cast and each Value cast to a
      // reference type throws InvalidCastException on a type mismatch, while a null Value passes
      // through.
      switch (CUP_Parser_act_num) {
        /*. . . . . . . . . . . . . . . . . . . .*/
        case 65:
          {
            // Three-symbol rule whose rightmost symbol holds a finished ProcedureDeclaration. The
            // leftmost symbol is read only for its position, and the middle one is not read at
            // all.
            Expression RESULT = null;
      		int declProcStleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int declProcStright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Object declProcSt = (Object)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int declareProcedureStatementleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int declareProcedureStatementright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		ProcedureDeclaration declareProcedureStatement = (ProcedureDeclaration)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new CreateProcedureExpression(declareProcedureStatement);	
      	// SetPos stores each coordinate one higher than in the symbol. For example, a symbol with
      	// left 3 and right 7 gives SetPos(4, 8), while the Symbol built next copies left and right
      	// unchanged.
      	RESULT.SetPos(declProcStleft + 1,declProcStright + 1);		
      // Nonterminal 28 spans from the leftmost symbol's left to the declaration's right. The
      // Symbol therefore covers the whole construct, while the node's own position marks only its
      // first symbol.
      lhs = new Symbol(28,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 64:
          {
            // Four-symbol rule in which the Expression at offset 3 and the Identifier at offset 0
            // become a GroupAsExpression. The two symbols between them are never read.
            Expression RESULT = null;
      		int leftKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-3)).left;
      		int leftKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-3)).right;
      		Expression leftKey = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-3)).Value;
      		int rightKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Identifier rightKey = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new GroupAsExpression(leftKey,rightKey);	
      	// Position comes from the expression operand, not from a keyword. The infix cases further
      	// down do it differently and use the operator token in the middle.
      	RESULT.SetPos(leftKeyleft + 1,leftKeyright + 1);		
      // Shares nonterminal 27 with the as form and with unary plus, so all three reduce to the
      // same grammar symbol.
      lhs = new Symbol(27,((Symbol)stack.elementAt(CUP_Parser_top-3)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 63:
          {
            // Same pattern as group-as but one symbol shorter: the expression at offset 2 and the
            // name at offset 0 become an AsExpression, and offset 1 is not read.
            Expression RESULT = null;
      		int leftKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftKey = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int rightKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Identifier rightKey = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new AsExpression(leftKey,rightKey);	
      	// The position is again the left operand's. For example, an operand Symbol spanning 2 to 9
      	// gives SetPos(3, 10), even though the node also covers the name.
      	RESULT.SetPos(leftKeyleft + 1,leftKeyright + 1);		
      lhs = new Symbol(27,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 62:
          {
            Expression RESULT = null;
      		// Two-symbol prefix rule with the operator token at offset 1 and the operand at offset
      		// 0. The token's Value is read, but the operator is fixed as PLUS whatever it holds.
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Binary plus in case 45 uses the same OperatorCode.PLUS. The two are told apart only by the
      // node class, UnaryExpression versus BinaryExpression.
      RESULT = new UnaryExpression(rightExpr,new Operator(OperatorCode.PLUS));	
      	// The position is the operator token's, so the node points at the operator rather than at
      	// the operand that follows it.
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(27,((Symbol)stack.elementAt(CUP_Parser_top-1)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 61:
          {
            // The IN form follows the infix layout used by cases 45 to 61: left operand at offset
            // 2, operator token at offset 1, right operand at offset 0.
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // InExpression has its own node class and carries no Operator object, unlike the arithmetic
      // and comparison forms built with BinaryExpression.
      RESULT = new InExpression(leftExpr,rightExpr);	
      	// In every infix case from 45 to 61, the position comes from the operator token at offset
      	// 1. For example, a token with left 10 and right 11 gives SetPos(11, 12), even when the
      	// left operand starts well before it.
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      // All infix forms reduce to nonterminal 26, which is separate from nonterminal 27 used by
      // as, group-as and unary plus.
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 60:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Operands keep their source order, with leftExpr first and rightExpr second. This matters
      // for order-sensitive operators such as MINUS and DIVIDE further down.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.OR));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 59:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Each infix case builds a fresh Operator, so no two nodes share an Operator instance.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.AND));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 58:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Comma, join, where and dot have dedicated node classes and take only the two operands. The
      // operator token's Value is read but not passed on.
      RESULT = new CommaExpression(leftExpr,rightExpr);	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 57:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Join gets its own node class, built from the two operands in source order.
      RESULT = new JoinExpression(leftExpr,rightExpr);	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 56:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Where gets its own node class; the left expression is the first constructor argument and
      // the right expression the second.
      RESULT = new WhereExpression(leftExpr,rightExpr);	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 55:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Dot gets its own node class, built the same way from leftExpr and rightExpr.
      RESULT = new DotExpression(leftExpr,rightExpr);	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 54:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Cases 45 to 54 differ only in the OperatorCode given to BinaryExpression: MOD here, then
      // DIVIDE, MULTIPLY, UNION, MINUS, NOT_EQUAL, EQUAL, GREATER, LESS and PLUS.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.MOD));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 53:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Division keeps leftExpr as the first operand, so a left-to-right reading of the source
      // matches the argument order.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.DIVIDE));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 52:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Multiplication is built exactly like the other BinaryExpression cases, with only the
      // operator code changed.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.MULTIPLY));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 51:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Union is built as a BinaryExpression with OperatorCode.UNION rather than getting a node
      // class of its own.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.UNION));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 50:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Subtraction is order-sensitive, so leftExpr must stay the first constructor argument for
      // the node to mean left minus right.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.MINUS));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 49:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Inequality is one of the comparison codes, all built as BinaryExpression like the
      // arithmetic forms.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.NOT_EQUAL));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 48:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Equality is also built as a BinaryExpression, with OperatorCode.EQUAL.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.EQUAL));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 47:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Greater-than takes leftExpr as the first operand, so swapping the arguments would flip the
      // comparison.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.GREATER));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 46:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Less-than mirrors the greater-than case, with only the operator code changed.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.LESS));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 45:
          {
            Expression RESULT = null;
      		int leftExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int leftExprright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Expression leftExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int opKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int opKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object opKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int rightExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int rightExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression rightExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Binary PLUS shares its OperatorCode with the unary form in case 62 but is wrapped in
      // BinaryExpression and takes two operands.
      RESULT = new BinaryExpression(leftExpr,rightExpr,new Operator(OperatorCode.PLUS));	
      	RESULT.SetPos(opKeyleft + 1,opKeyright + 1);		
      lhs = new Symbol(26,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 44:
          {
            // A single argument is wrapped in a SingleActualParameter that takes its position from
            // the expression's span. The result is nonterminal 25, the building block that cases
            // 42 and 43 collect into lists.
            ActualParameter RESULT = null;
      		int actualParametersleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int actualParametersright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression actualParameters = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new SingleActualParameter(actualParameters);	
      	RESULT.SetPos(actualParametersleft + 1,actualParametersright + 1);		
      lhs = new Symbol(25,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 43:
          {
            // List rule with an existing parameter list at offset 2 and another parameter at
            // offset 0. The symbol at offset 1 is not read.
            ActualParameter RESULT = null;
      		int actualParametersleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int actualParametersright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		ActualParameter actualParameters = (ActualParameter)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int paramListleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int paramListright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		ActualParameter paramList = (ActualParameter)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new ActualParameterSequence(actualParameters,paramList);	
      	// Position comes from the earlier list's Symbol. Because a nonterminal's left and right
      	// are the span built when it was reduced, a list Symbol spanning 5 to 9 gives SetPos(6,
      	// 10).
      	RESULT.SetPos(actualParametersleft + 1,actualParametersright + 1);		
      lhs = new Symbol(24,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 42:
          {
            // A lone parameter becomes a one-element list (nonterminal 24) with no new node and no
            // SetPos. The node keeps the position set in case 44.
            ActualParameter RESULT = null;
      		int singleActualParameterleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int singleActualParameterright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		ActualParameter singleActualParameter = (ActualParameter)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT =singleActualParameter;	
      lhs = new Symbol(24,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 41:
          {
            // Two-symbol rule that builds an EmptyActualParameterSequence positioned at the symbol
            // at offset 1. The Symbol spans from offset 1 to offset 0 because the rule has only
            // two symbols.
            ActualParameter RESULT = null;
      		int rParenKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int rParenKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object rParenKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      RESULT = new EmptyActualParameterSequence();	
      	RESULT.SetPos(rParenKeyleft + 1,rParenKeyright + 1);		
      // Nonterminal 23 is produced only here and in case 40, and neither yields null when its
      // input is non-null. An empty argument list is therefore an EmptyActualParameterSequence
      // object rather than null.
      lhs = new Symbol(23,((Symbol)stack.elementAt(CUP_Parser_top-1)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 40:
          {
            // Three-symbol rule that passes on the list in the middle unchanged. The returned node
            // keeps its inner position, while the Symbol's span widens to include the outer two
            // symbols.
            ActualParameter RESULT = null;
      		int singleOrMoreActualParameterleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int singleOrMoreActualParameterright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		ActualParameter singleOrMoreActualParameter = (ActualParameter)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      RESULT =singleOrMoreActualParameter;	
      lhs = new Symbol(23,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 39:
          {
            // Procedure call made of the callee Identifier at offset 1 and the argument part at
            // offset 0.
            Expression RESULT = null;
      		int funcIdleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int funcIdright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Identifier funcId = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int zeroOrMoreActualParameterleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int zeroOrMoreActualParameterright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		ActualParameter zeroOrMoreActualParameter = (ActualParameter)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new ParamProcCallExpression(funcId, zeroOrMoreActualParameter);	
      	// Position comes from the callee Identifier's Symbol. The Identifier node itself never has
      	// SetPos called on it, since case 7 creates it without one.
      	RESULT.SetPos(funcIdleft + 1,funcIdright + 1);		
      lhs = new Symbol(22,((Symbol)stack.elementAt(CUP_Parser_top-1)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 38:
          {
            // Cases 34 to 38 turn a literal or identifier node from cases 2 to 7 into an
            // Expression of nonterminal 21. Each is a one-symbol rule, so the node and the Symbol
            // share the same span plus one.
            Expression RESULT = null;
      		int valueKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int valueKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		BooleanLiteral valueKey = (BooleanLiteral)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new BooleanExpression(valueKey);	
      	RESULT.SetPos(valueKeyleft + 1,valueKeyright + 1);		
      lhs = new Symbol(21,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 37:
          {
            // The DoubleLiteral here is the node built in case 4, not a raw double, so this cast
            // matches that case's output.
            Expression RESULT = null;
      		int valueKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int valueKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		DoubleLiteral valueKey = (DoubleLiteral)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new DoubleExpression(valueKey); 
      		RESULT.SetPos (valueKeyleft + 1, valueKeyright + 1);		
      lhs = new Symbol(21,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 36:
          {
            // The StringLiteral is the node built in case 2. The expression adds a position, which
            // the literal node itself never receives.
            Expression RESULT = null;
      		int valueKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int valueKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		StringLiteral valueKey = (StringLiteral)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new StringExpression(valueKey); 
      		 	RESULT.SetPos (valueKeyleft + 1, valueKeyright + 1);		
      lhs = new Symbol(21,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 35:
          {
            // The IntegerLiteral comes from case 3. Here it gains a position by being wrapped in
            // IntegerExpression.
            Expression RESULT = null;
      		int valueKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int valueKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		IntegerLiteral valueKey = (IntegerLiteral)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new IntegerExpression(valueKey);	
      	RESULT.SetPos(valueKeyleft + 1,valueKeyright + 1);		
      lhs = new Symbol(21,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 34:
          {
            // A bare name used as an expression. The position is the name's Symbol span plus one,
            // because the Identifier node carries none.
            Expression RESULT = null;
      		int idKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int idKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Identifier idKey = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new IdentifierExpression(idKey);	
      	RESULT.SetPos(idKeyleft + 1,idKeyright + 1);		
      lhs = new Symbol(21,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 33:
          {
            // Cases 29 to 33 neither build a node nor call SetPos. They relabel an existing
            // Expression as nonterminal 20 and keep its position and the Symbol span it arrived
            // with.
            Expression RESULT = null;
      		int uOpAppleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int uOpAppright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression uOpApp = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT =uOpApp;	
      lhs = new Symbol(20,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 32:
          {
            // A binary-operator expression is passed through unchanged, keeping the operator-token
            // position set by its own case.
            Expression RESULT = null;
      		int bOpAppleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int bOpAppright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression bOpApp = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT =bOpApp;	
      lhs = new Symbol(20,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 31:
          {
            // Another pass-through: the value and its span are unchanged, and only the nonterminal
            // number becomes 20.
            Expression RESULT = null;
      		int CloseOpExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int CloseOpExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression CloseOpExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = CloseOpExpr;	
      lhs = new Symbol(20,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 30:
          {
            // The operand is passed through under nonterminal 20, with no new node created.
            Expression RESULT = null;
      		int opOpExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int opOpExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression opOpExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = opOpExpr;	
      lhs = new Symbol(20,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 29:
          {
            // A procedure-creation expression from case 65 also becomes nonterminal 20, keeping
            // the position of its first symbol.
            Expression RESULT = null;
      		int createProcExprleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int createProcExprright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Expression createProcExpr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = createProcExpr;	
      lhs = new Symbol(20,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 28:
          {
            // Three-symbol rule that returns the middle expression as is. For example, an inner
            // expression whose Symbol spans 5 to 9, between outer symbols starting at 4 and ending
            // at 10, yields a Symbol spanning 4 to 10, while the node keeps its earlier SetPos.
            Expression RESULT = null;
      		int expressionleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int expressionright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Expression expression = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      RESULT =expression;	
      lhs = new Symbol(20,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 27:
          {
            // Two-symbol return with no value: the keyword is at offset 1 and the symbol at offset
            // 0 is used only for the right end of the span.
            Statement RESULT = null;
      		int retKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int retKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object retKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      RESULT = new ReturnStatement();	
      	RESULT.SetPos(retKeyleft + 1,retKeyright + 1);		
      lhs = new Symbol(18,((Symbol)stack.elementAt(CUP_Parser_top-1)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 26:
          {
            // Three-symbol return carrying the expression at offset 1. Both return forms are
            // positioned at the keyword, not at the expression.
            Statement RESULT = null;
      		int retKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int retKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Object retKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int expressionleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int expressionright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Expression expression = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      RESULT = new ReturnStatement(expression);	
      	RESULT.SetPos(retKeyleft + 1,retKeyright + 1);		
      lhs = new Symbol(18,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 25:
          {
            // Two-symbol rule that turns the expression at offset 1 into a statement. The position
            // is the expression's own, and the symbol at offset 0 contributes only the span's
            // right end.
            Statement RESULT = null;
      		int exprleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int exprright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Expression expr = (Expression)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      RESULT = new ExpressionStatement(expr);	
      	RESULT.SetPos(exprleft + 1,exprright + 1);		
      lhs = new Symbol(17,((Symbol)stack.elementAt(CUP_Parser_top-1)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 24:
          {
            // Cases 22 to 24 pass a finished Statement through under nonterminal 16, keeping its
            // position.
            Statement RESULT = null;
      		int declareStatementleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int declareStatementright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Statement declareStatement = (Statement)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT =declareStatement;	
      lhs = new Symbol(16,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 23:
          {
            // Same pass-through as the neighbouring cases: nonterminal 16 with the node and span
            // unchanged.
            Statement RESULT = null;
      		int blockStmtleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int blockStmtright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Statement blockStmt = (Statement)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT =blockStmt;	
      lhs = new Symbol(16,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 22:
          {
            // Identical to case 23 in effect; the statement is relabelled as nonterminal 16
            // without a new node.
            Statement RESULT = null;
      		int blockStmtleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int blockStmtright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Statement blockStmt = (Statement)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT =blockStmt;	
      lhs = new Symbol(16,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 21:
          {
            // Joins the statement list read so far, at offset 1, with the next statement at offset
            // 0. Repeated reductions nest earlier pairs on the left, so the first statements end
            // up deepest in the tree.
            Statement RESULT = null;
      		int seqleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int seqright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Statement seq = (Statement)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int inBlokKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int inBlokKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Statement inBlokKey = (Statement)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new SequentialStatement(seq,inBlokKey);	
      	// Position comes from the earlier list's Symbol span. For example, a list spanning 0 to 20
      	// gives SetPos(1, 21), so each SequentialStatement covers everything before the newly
      	// added statement.
      	RESULT.SetPos(seqleft + 1,seqright + 1);		
      lhs = new Symbol(15,((Symbol)stack.elementAt(CUP_Parser_top-1)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 20:
          {
            // A single statement starts a list (nonterminal 15) as is. A one-statement list is the
            // statement node itself, not a SequentialStatement.
            Statement RESULT = null;
      		int stmtleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int stmtright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Statement stmt = (Statement)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = stmt;	
      lhs = new Symbol(15,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 19:
          {
            // Three-symbol rule that returns the middle statement list unchanged, under
            // nonterminal 19. The span widens to the outer symbols, but no node records that wider
            // position.
            Statement RESULT = null;
      		int sequenceleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int sequenceright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Statement sequence = (Statement)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      RESULT =sequence;	
      lhs = new Symbol(19,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 18:
          {
            // Relabels a statement as nonterminal 14 with no new node. This is the only case
            // producing 14.
            Statement RESULT = null;
      		int sequenceKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int sequenceKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Statement sequenceKey = (Statement)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT =sequenceKey;	
      lhs = new Symbol(14,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 17:
          {
            // A formal parameter built from two Identifiers, at offsets 2 and 0, in that order.
            // The symbol at offset 1 is not read, and the position comes from the first
            // Identifier's Symbol.
            FormalParameter RESULT = null;
      		int paramListleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int paramListright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Identifier paramList = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int paramleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int paramright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Identifier param = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new SingleFormalParameter(paramList,param);	
      	RESULT.SetPos(paramListleft + 1,paramListright + 1);		
      lhs = new Symbol(13,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 16:
          {
            // Formal parameter list that appends the parameter at offset 0 to the list at offset
            // 2. It mirrors the actual-parameter list of case 43, including taking its position
            // from the earlier list's span.
            FormalParameter RESULT = null;
      		int paramListleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int paramListright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		FormalParameter paramList = (FormalParameter)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int paramleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int paramright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		FormalParameter param = (FormalParameter)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new FormalParameterSequence(paramList,param);	
      	RESULT.SetPos(paramListleft + 1,paramListright + 1);		
      lhs = new Symbol(12,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 15:
          {
            // A lone formal parameter becomes a one-element list (nonterminal 12). It is passed
            // through without SetPos.
            FormalParameter RESULT = null;
      		int singleFormalParamKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int singleFormalParamKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		FormalParameter singleFormalParamKey = (FormalParameter)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT =singleFormalParamKey;	
      lhs = new Symbol(12,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 14:
          {
            // Three-symbol rule that passes on the list in the middle as nonterminal 11. Together
            // with case 13 these are the only producers of 11, so an empty formal list is an
            // object, not null.
            FormalParameter RESULT = null;
      		int singleOrMoreFormalParameterleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int singleOrMoreFormalParameterright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		FormalParameter singleOrMoreFormalParameter = (FormalParameter)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      RESULT =singleOrMoreFormalParameter;	
      lhs = new Symbol(11,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 13:
          {
            // Two-symbol rule building an EmptyFormalParameterSequence positioned at the symbol at
            // offset 1.
            FormalParameter RESULT = null;
      		int rParenKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int rParenKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Object rParenKey = (Object)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      RESULT = new EmptyFormalParameterSequence();	
      	RESULT.SetPos(rParenKeyleft + 1,rParenKeyright + 1);		
      lhs = new Symbol(11,((Symbol)stack.elementAt(CUP_Parser_top-1)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 12:
          {
            // Cases 9 to 12 build a procedure header, nonterminal 10, through four ProcedureHeader
            // constructors: with or without formals, and with or without a return type.
            ProcedureHeader RESULT = null;
      		int procIdleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int procIdright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		Identifier procId = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int procReturnTypeleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int procReturnTyperight = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Identifier procReturnType = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // Name at offset 2 and return type at offset 0; the symbol between them is not read.
      RESULT = new ProcedureHeader(procId, procReturnType);	
      	RESULT.SetPos(procIdleft + 1,procIdright + 1);		
      lhs = new Symbol(10,((Symbol)stack.elementAt(CUP_Parser_top-2)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 11:
          {
            ProcedureHeader RESULT = null;
      		int procIdleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int procIdright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Identifier procId = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      // A header with only a name, so the name's Symbol gives both the position and the whole
      // span.
      RESULT = new ProcedureHeader(procId);	
      	RESULT.SetPos(procIdleft + 1,procIdright + 1);		
      lhs = new Symbol(10,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 10:
          {
            // Four-symbol form: name at offset 3, formals at offset 2, return type at offset 0,
            // with offset 1 not read.
            ProcedureHeader RESULT = null;
      		int procIdleft = ((Symbol)stack.elementAt(CUP_Parser_top-3)).left;
      		int procIdright = ((Symbol)stack.elementAt(CUP_Parser_top-3)).right;
      		Identifier procId = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-3)).Value;
      		int Formalsleft = ((Symbol)stack.elementAt(CUP_Parser_top-2)).left;
      		int Formalsright = ((Symbol)stack.elementAt(CUP_Parser_top-2)).right;
      		FormalParameter Formals = (FormalParameter)((Symbol) stack.elementAt(CUP_Parser_top-2)).Value;
      		int procReturnTypeleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int procReturnTyperight = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Identifier procReturnType = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new ProcedureHeader(procId, Formals, procReturnType);	
      	// Every header form is positioned at the procedure name, whichever optional parts follow
      	// it.
      	RESULT.SetPos(procIdleft + 1,procIdright + 1);		
      lhs = new Symbol(10,((Symbol)stack.elementAt(CUP_Parser_top-3)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 9:
          {
            // Two-symbol form with the name followed directly by the formals and no return type.
            ProcedureHeader RESULT = null;
      		int procIdleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int procIdright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Identifier procId = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int formalsleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int formalsright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		FormalParameter formals = (FormalParameter)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new ProcedureHeader(procId, formals);	
      	RESULT.SetPos(procIdleft + 1,procIdright + 1);		
      lhs = new Symbol(10,((Symbol)stack.elementAt(CUP_Parser_top-1)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 8:
          {
            // Joins a header and a body into a ProcedureDeclaration of nonterminal 9. The position
            // comes from the header Symbol's span, which already covers the name through any
            // return type.
            ProcedureDeclaration RESULT = null;
      		int procHeaderleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int procHeaderright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		ProcedureHeader procHeader = (ProcedureHeader)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      		int procBodyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int procBodyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Statement procBody = (Statement)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new ProcedureDeclaration(procHeader, procBody);	
      	RESULT.SetPos(procHeaderleft + 1,procHeaderright + 1);		
      lhs = new Symbol(9,((Symbol)stack.elementAt(CUP_Parser_top-1)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 7:
          {
            // Makes an Identifier node from the raw name string at offset 0. The string cast lets
            // null through, and SetPos is never called, so any position must come from the Symbol.
            Identifier RESULT = null;
      		int namesleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int namesright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		String names = (String)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new Identifier(names);	
      lhs = new Symbol(8,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 6:
          {
            // Relabels an Identifier as nonterminal 7 without creating a new node.
            Identifier RESULT = null;
      		int idleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int idright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Identifier id = (Identifier)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = id;	
      lhs = new Symbol(7,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 5:
          {
            // Cases 2 to 5 wrap a raw token value in a literal node. The bool, double and int
            // casts here are unboxing casts, so a null Value or one boxed as a different type
            // throws rather than converting.
            BooleanLiteral RESULT = null;
      		int valueKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int valueKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		bool valueKey = (bool)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new BooleanLiteral(valueKey); 
      lhs = new Symbol(6,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 4:
          {
            // The double unboxing needs the value boxed exactly as double; a boxed int or float
            // fails here with InvalidCastException.
            DoubleLiteral RESULT = null;
      		int valueKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int valueKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		double valueKey = (double)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new DoubleLiteral(valueKey); 
      lhs = new Symbol(5,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 3:
          {
            // The int unboxing fails for a value boxed as long or any type other than int.
            IntegerLiteral RESULT = null;
      		int valueKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int valueKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		int valueKey = (int)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new IntegerLiteral(valueKey);	
      lhs = new Symbol(4,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 2:
          {
            // The string cast is a reference cast, so unlike the other literal cases a null Value
            // yields a StringLiteral holding null.
            StringLiteral RESULT = null;
      		int valueKeyleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int valueKeyright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		String valueKey = (String)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new StringLiteral(valueKey); 
      lhs = new Symbol(3,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 1:
          {
            // Accepting rule: the Program built by case 0 sits at offset 1 and becomes the start
            // symbol's value, nonterminal 0.
            Object RESULT = null;
      		int start_valleft = ((Symbol)stack.elementAt(CUP_Parser_top-1)).left;
      		int start_valright = ((Symbol)stack.elementAt(CUP_Parser_top-1)).right;
      		Program start_val = (Program)((Symbol) stack.elementAt(CUP_Parser_top-1)).Value;
      RESULT = start_val;
      lhs = new Symbol(0,((Symbol)stack.elementAt(CUP_Parser_top-1)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
          /* ACCEPT */
          CUP_Parser_parser.done_parsing();
        // Returns only after done_parsing has been called on the caller's parser, so the accepting
        // Symbol still reaches the parser as the final result.
        return lhs;

        /*. . . . . . . . . . . . . . . . . . . .*/
        case 0:
          {
            // Wraps the top statement in a Program, nonterminal 1, which case 1 then picks up at
            // offset 1.
            Program RESULT = null;
      		int stmtleft = ((Symbol)stack.elementAt(CUP_Parser_top-0)).left;
      		int stmtright = ((Symbol)stack.elementAt(CUP_Parser_top-0)).right;
      		Statement stmt = (Statement)((Symbol) stack.elementAt(CUP_Parser_top-0)).Value;
      RESULT = new Program(stmt);	
      	// The Program's position is the statement's Symbol span plus one. For example, a statement
      	// spanning 0 to 42 gives SetPos(1, 43).
      	RESULT.SetPos(stmtleft + 1,stmtright + 1);		
      lhs = new Symbol(1,((Symbol)stack.elementAt(CUP_Parser_top-0)).left,((Symbol)stack.elementAt(CUP_Parser_top-0)).right,RESULT);
          }
        return lhs;


          /* . . . . . .*/
          default:
            // Any rule number outside 0 to 65 lands here and raises a plain Exception instead of
            // returning a Symbol.
            throw new Exception("Invalid action number found in internal parse table");

      }
    }

}
}
