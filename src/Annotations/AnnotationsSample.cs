namespace PDFCompressor.Annotations
{
  using System;

  /// <summary>
  /// Names the parameter of the marked method or constructor that holds a composite format string,
  /// so code-analysis tools can check the arguments against it.
  /// </summary>
  [AttributeUsage(
    AttributeTargets.Constructor | AttributeTargets.Method,
    AllowMultiple = false, Inherited = true)]
  public sealed class StringFormatMethodAttribute : Attribute
  {
    public StringFormatMethodAttribute(string formatParameterName)
    {
      this.FormatParameterName = formatParameterName;
    }

    public string FormatParameterName { get; private set; }
  }

  /// <summary>
  /// Marks a parameter whose string argument must be the name of a parameter of the calling method.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
  public sealed class InvokerParameterNameAttribute : Attribute
  {
  }

  /// <summary>
  /// Indicates that the value of marked element should be localized.
  /// </summary>
  /// <example><code>
  /// [LocalizationRequiredAttribute] public class Foo {
  ///   private string str = "my string"; // Warning: Localizable string
  /// }
  /// </code></example>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
  public sealed class LocalizationRequiredAttribute : Attribute
  {
    /// <summary>
    /// The parameterless form means localization is required.
    /// </summary>
    public LocalizationRequiredAttribute() : this(true)
    {
    }

    public LocalizationRequiredAttribute(bool required)
    {
      Required = required;
    }

    public bool Required { get; private set; }
  }

  /// <summary>
  /// Types carrying an attribute marked with this must derive from BaseType. Marking it with itself
  /// limits it to attribute classes, and several required bases may be given.
  /// </summary>
  [BaseTypeRequired(typeof(Attribute))]
  [AttributeUsage(AttributeTargets.Class, AllowMultiple=true, Inherited = true)]
  public sealed class BaseTypeRequiredAttribute : Attribute
  {
    [NotNull]
    public Type BaseType { get; private set; }

    public BaseTypeRequiredAttribute([NotNull] Type baseType)
    {
      this.BaseType = baseType;
    }
  }

  /// <summary>
  /// The delegate or enumerable passed here is used during the call and not kept afterwards.
  /// </summary>
  [AttributeUsage(
    AttributeTargets.Parameter, Inherited = true)]
  public sealed class InstantHandleAttribute : Attribute
  {
  }

  /// <summary>
  /// The method has no observable side effects, so ignoring its result can be reported.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, Inherited = true)]
  public sealed class PureAttribute : Attribute
  {
  }

  /// <summary>
  /// The parameter holds the name of an MVC master page.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcMasterAttribute : Attribute
  {
  }
  /// <summary>
  /// ASP.NET MVC attribute. Indicates that a parameter is an MVC model type.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcModelTypeAttribute : Attribute
  {
  }

  /// <summary>
  /// ASP.NET MVC attribute. Allows passing of path to partial view, without validation
  /// Inherits PathReferenceAttribute, as it shares functionality
  /// </summary>
  /// <example><code>
  /// public class HomeController : ApiControllerBase {
  ///   public ActionResult Index() {   
  ///     return View();
  ///   }
  ///   public ActionResult ShowProductDetails(int productId) {
  ///     var model = FindProduct(productId);
  ///     var viewName = ControllerContext.IsChildAction
  ///       ? "_ProductDetails"
  ///       : "ProductDetails";
  ///     return PartialView(viewName, model);
  ///   }
  /// }
  /// </code></example>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
  {
  }

  /// <summary>
  /// ASP.NET MVC attribute. Allows disabling inspection for MVC views within a class or a method
  /// </summary>
  /// <example><code>
  /// [AspMvcSupressViewError]
  /// public class ProductController : ApiControllerBase {
  ///   public ActionResult Index(int productId) {   
  ///     return View();
  ///   }
  /// }
  /// 
  /// public class FooController : ApiControllerBase {
  ///   [AspMvcSupressViewError]
  ///   public ActionResult Index(int productId) {   
  ///     return View();
  ///   }
  /// }
  /// </code></example>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
  public sealed class AspMvcSupressViewErrorAttribute : Attribute
  {
  }

  /// <summary>
  /// The parameter holds the name of an MVC display template.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcDisplayTemplateAttribute : Attribute
  {
  }
}
