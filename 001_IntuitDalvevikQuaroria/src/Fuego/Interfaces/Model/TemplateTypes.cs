namespace Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model
{
    /// <summary>
    /// The template type of an asset. The flow JSON names types in lower case ("choice", "input",
    /// ...) and the player parses them case-sensitively after ToLower, so every such name is a
    /// lower-case member with the value of its template type. A view model's own type names
    /// the template it is drawn with, so they share the value of the selector's key.
    /// </summary>
    public enum AssetTemplateTypes
    {
        Default,
        Unknown,
        GenericAsset,
        Text,
        SimpleText,
        SingleLineText,
        FancyText,
        BulletedText,
        RoundedBullet,
        LineBullet,
        Bullets,
        NumberedList,
        Composite,
        BulletedComposite,
        BulletedCompositeText,
        Collection,
        BulletedCollection,
        SplashCollection,
        RelationalCollection,
        Distinction,
        Distinctions,
        Image,
        BulletedImage,
        OrderedImage,
        List,
        ListAssetItem,
        Seperator,
        ResultText,
        ErrorMessage,
        Recommendation,
        Row,
        Choice,
        CompactChoice,
        CompactChoiceField,
        NavigationChoiceField,
        DropDown,
        Boolean,
        CompactBoolean,
        MultiSelect,
        MultiSelectField,
        SinglePageMultiChoiceField,
        CalenderSelect,
        Input,
        DateInput,
        TextInput,
        InputField,
        MultiLineInputField,
        Secret,
        SecretField,
        MultiInput,
        MultiInputCardLayout,
        Field,
        Video,
        TabularData,
        SummaryGridTabularData,
        ShowTheMathTabularData,
        SummaryField,
        Action,
        help,
        note,
        prohibited,

        /// <summary>
        /// The text helper's name for a plain text run (the player builds "text" runs and hands
        /// them to it): text resolved through the data, with its tag and link modifiers.
        /// </summary>
        replacement = Text,

        // Names the flow JSON uses (lower case).
        text = Text,
        simpletext = SimpleText,
        bulletedtext = BulletedText,
        composite = Composite,
        bulletedcomposite = BulletedComposite,
        collection = Collection,
        bulletedcollection = BulletedCollection,
        splashcollection = SplashCollection,
        distinctions = Distinctions,
        image = Image,
        list = List,
        listassetitem = ListAssetItem,
        resulttext = ResultText,
        errormessage = ErrorMessage,
        recommendation = Recommendation,
        choice = Choice,
        compactchoice = CompactChoice,
        dropdown = DropDown,
        boolean = Boolean,
        multiselect = MultiSelect,
        input = Input,
        dateinput = DateInput,
        textinput = TextInput,
        multiinput = MultiInput,
        FieldCollection = Field,
        fieldcollection = Field,
        video = Video,
        tabulardata = TabularData,
        action = Action,

        /// <summary>
        /// A choice whose options each set their own flag: a type of its own.
        /// </summary>
        exclusivechoice,

        // The types the view models report, named by the template they are drawn with.
        TextTemplate = Text,
        ListTextTemplate = BulletedText,
        withTextEmphasisTemplate = FancyText,
        OrderedListItemTextTemplate = NumberedList,
        UnOrderedListItemTextTemplate = RoundedBullet,
        withResultTemplate = ResultText,
        withSeperatorTemplate = Seperator,
        ImageTemplate = Image,
        OrderedListItemImageTemplate = OrderedImage,
        UnOrderedListItemImageTemplate = BulletedImage,
        ListTemplates = List,
        Inline = BulletedCompositeText,
        Span = Composite,
        CSS = Collection,
        OrangeBox = Collection,
        collectionOfFic = SplashCollection,
        SingleSelectField = Choice,
        NavQandA = NavigationChoiceField,
        CompactChoiceTemplate = CompactChoiceField,
        MULTISELECT = SinglePageMultiChoiceField,
        MONTHSELECTOR = CalenderSelect,
        MultiInputField = MultiInput,
        RoutingsFieldLessThanSixColumns = MultiInputCardLayout,
        RoutingsFieldMoreThanSixColumns = MultiInputCardLayout,
        SinglelineFieldCardLayout = Input,
        RadioButtonFieldCardLayout = Choice,
        VIDEO = Video,
        ACTION = Action,
        TableData = SummaryGridTabularData,
        ShowTheMath = ShowTheMathTabularData,
        SummaryInlineEdit = SummaryField
    }

    /// <summary>
    /// The template type of a group (screen). The group view models report QuestionAndAnswer and
    /// Summary, the names the template selector knows as QA and SummaryView.
    /// </summary>
    public enum GroupTemplateTypes
    {
        Default,
        Step,
        Info,
        QA,
        QuestionAndAnswer = QA,
        SummaryView,
        Summary = SummaryView,
        Gateway
    }
}
