using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Collections;
using com.mt.AbstractDatabase2;

namespace com.mt.Mavigator.ActiveExtensions
{

	/// <summary>
	/// This class supports compiling and running externally supplied code. If
	/// it is necessary for an set of classes to exchange information, they should
	/// do so via static variables.
	/// </summary>
	public class ActiveExtensionEngine {
		string sourceCode;
		Assembly assembly;
		internal StringBuilder errMsg = new StringBuilder();
		IList references = new ArrayList();

		public ActiveExtensionEngine() {
			//Add reference to the Mavigator folder assemblies: AbstractDatabase2.dll, OdraMTDatabase.dll, ODRAWrapper.dll, Mavigator.exe
			//Get the assembly path
			int indexOfLastBackSlash = typeof(MainFrame).Assembly.Location.LastIndexOf(Path.DirectorySeparatorChar);
			// Directory of the assembly that defines MainFrame, with a trailing separator, so the
			// four references below are looked up next to it.
			string assemblyPath = typeof(MainFrame).Assembly.Location.Substring(0,indexOfLastBackSlash)+Path.DirectorySeparatorChar;

			//Add the 4 assemblies
			AddAssemblyReference(assemblyPath+"AbstractDatabase2.dll");
			AddAssemblyReference(assemblyPath+"OdraMTDatabase.dll");
			AddAssemblyReference(assemblyPath+"ODRAWrapper.dll");
			AddAssemblyReference(assemblyPath+"Mavigator.exe");
		}

		/// <summary>
		/// Determines whether the file has been compiled.
		/// </summary>
		public bool Compiled {
			get {
				return assembly != null;
			}
		}

		/// <summary>
		/// Gets and sets the source code
		/// </summary>
		public string SourceCode {
			get {
				return sourceCode;
			}
			set {
				sourceCode = value;
				// A new source drops the compiled assembly, so Compiled turns false and the next
				// Run compiles again.
				assembly = null;
			}
		}

		/// <summary>
		/// Adds a referenced assembly to the provider
		/// </summary>
		public void AddAssemblyReference(string referenceName) { references.Add(referenceName); }

		/// <summary>
		/// Runs the specified method after compiling if necessary
		/// </summary>
		public void Run(string methodName, IList IDs, AdWrapper wrapper) {
			// Cleared first so that a message box shows only this run's problems.
			this.ClearErrMsgs();
			if (!Compiled)
				if (!Compile()) return;
			// CallMethod logs failures instead of throwing, so any collected message is shown
			// here; no box appears when nothing was logged.
			CallMethod(assembly, methodName, IDs, wrapper);
			DisplayErrorMsg();
		}

		/// <summary>
		/// Compiles the source code into an assembly.
		/// </summary>
		public bool Compile() {
			errMsg = new StringBuilder();

			if (sourceCode.Length == 0) {
				LogErrMsgs("Error:  nothing to compile!");
				DisplayErrorMsg();
				return false;
			}

			//Use the CSharp code compiler
			CodeDomProvider provider = new CSharpCodeProvider();
			ICodeCompiler compiler = provider.CreateCompiler();

			//Set the compiler options. No files are generated
			CompilerParameters cp = new CompilerParameters();
			// An in-memory library: no file is written, and the assembly lives only as long as
			// this process.
			cp.CompilerOptions = "/target:library";
			cp.GenerateExecutable = false;
			cp.GenerateInMemory = true;
			cp.IncludeDebugInformation = false;

			//Add references
			cp.ReferencedAssemblies.Add("mscorlib.dll");
			cp.ReferencedAssemblies.Add("System.dll");
			cp.ReferencedAssemblies.Add("System.Data.dll");
			cp.ReferencedAssemblies.Add("System.Drawing.dll");
			cp.ReferencedAssemblies.Add("System.Xml.dll");
			cp.ReferencedAssemblies.Add("System.Windows.Forms.dll");

			foreach (string assemblyName in references) {
				// Reference files that are not on disk are skipped without a message; code using
				// their types then fails as an ordinary compile error.
				try {if (File.Exists(assemblyName)) cp.ReferencedAssemblies.Add(assemblyName);}
				catch {/*ignore since cp of a non-existent assembly may yield exception*/}
			}

			//Compile the code. Ignore warnings
			CompilerResults crs = compiler.CompileAssemblyFromSource(cp, sourceCode);

			//Were there any errors?
			if (crs.Errors.HasErrors) {
				// Only errors are logged; if there are only warnings, HasErrors is false, so the
				// compile succeeds and shows nothing.
				foreach (CompilerError e in crs.Errors)
					if (!e.IsWarning) LogErrMsgs("Compile Error:  " + e.ErrorText+"(line: "+e.Line+", column: "+e.Column+")");
				// A failed compile also drops the assembly from any earlier successful compile.
				assembly = null;
				DisplayErrorMsg();
				return false;
			}

			//Save the assembly for later calling
			assembly = crs.CompiledAssembly;
			return true;
		}

		//Call the specified method from the given assembly
		private void CallMethod(Assembly assembly, String methodName, IList IDs, AdWrapper wrapper) {
			try {
				//Check also if the assembly was not compiled
				if (assembly == null) {
					this.LogErrMsgs("Assembly not compiled!");
					return;
				}
				//create calling parameter
				Type[] pt = new Type[2];
				// The method must take exactly (IList, AdWrapper); it is invoked with a null
				// target, so it has to be static.
				pt[0] = typeof(IList);
				pt[1] = typeof(AdWrapper);

				//From the assembly we get all modules
				Module[] modules = assembly.GetModules(false);

				//From the 1-st module we get all the defined classes
				Type[] theClasses = modules[0].GetTypes();

				// Only the first module is searched.
				MethodInfo theMethod;
				// If several classes declare a matching method with this name, the first type
				// returned wins.
				foreach (Type theClass in theClasses) {
					theMethod = theClass.GetMethod(methodName, pt);
					if (theMethod != null) {
                        Object[] parameters = new Object[2];
                        parameters[0] = IDs;
                        parameters[1] = wrapper;

                        // Exceptions thrown inside the extension arrive wrapped in a
                        // TargetInvocationException.
                        theMethod.Invoke(null, parameters);

						//Call only the first method found with the relevant name and arguments
						return;
					}
				}
				this.LogErrMsgs("Unable to find method: "+methodName);
			}
			catch (TargetInvocationException tie) {
				// The inner exception is the extension's own failure, so it is logged together
				// with its inner chain.
				this.LogErrMsgs("Error:  An exception occurred", tie.InnerException);
				System.Diagnostics.Trace.WriteLine(tie.InnerException.Message);
				System.Diagnostics.Trace.WriteLine(tie.InnerException.StackTrace);
			}
			catch(Exception exc) {
				this.LogErrMsgs("Error:  An exception occurred", exc);
				System.Diagnostics.Trace.WriteLine(exc.Message);
				System.Diagnostics.Trace.WriteLine(exc.StackTrace);
			}
		}

		/// <summary>
		/// Gets the list of method names with 2 arguments: IList, AdWrapper.
		/// </summary>
		public IList MethodsNames {
			get {
				// The list is empty before any compile and after a failed one.
				if (assembly == null)
					return new ArrayList();

				//the return list
				IList ret = new ArrayList();

                //From the assembly we get all modules
                Module[] modules = assembly.GetModules(false);

                //From the 1-st module we get all the defined classes
                Type[] theClasses = modules[0].GetTypes();

                MethodInfo[] methods;
                // The same name can appear twice if two classes declare it; Run only calls the
                // first match.
                foreach (Type theClass in theClasses) {
                    //Get all the methods of the class
                    methods = theClass.GetMethods(BindingFlags.Static | BindingFlags.Public);
                    if (methods == null)
                        continue;

                    //Go over all the candidate methods
                    foreach (MethodInfo method in methods) {
                        //Check the parameters length
                        if (method.GetParameters().Length != 2)
                            continue;

                        //Check that the 1-st & 2-nd method's parameter has the wanted type
                        if (!(method.GetParameters()[0].ParameterType == typeof(IList) &&
                            method.GetParameters()[1].ParameterType == typeof(AdWrapper)))
                            continue;

                        ret.Add(method.Name);
                    }
                }

				return ret;
			}
		}

		/////////////////////////////////////////////////////////////////////////////////
		//Methods for logging error messages
		/////////////////////////////////////////////////////////////////////////////////

		//log the error message and stacktrace
		internal void LogErrMsgs(string customMsg) { LogErrMsgs(customMsg, null); }
		//log the error message and stacktrace
		internal void LogErrMsgs(string customMsg, Exception ex) {
			// Each message is preceded by a blank line, then every exception in the inner chain is
			// added on its own tab-indented line.
			errMsg.Append("\r\n").Append(customMsg).Append("\r\n");
			for (;ex != null;ex = ex.InnerException)
				errMsg.Append("\t").Append(ex.Message).Append("\r\n");
		}

		//Clears the error messages
		internal void ClearErrMsgs() { errMsg.Remove(0, errMsg.Length); }

		//Display the error message
		internal void DisplayErrorMsg() {
			// An empty log means success, so no box is shown.
			if (errMsg.Length > 0)
				System.Windows.Forms.MessageBox.Show(errMsg.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
		}

	}//end of class ActiveExtensionEngine

}
