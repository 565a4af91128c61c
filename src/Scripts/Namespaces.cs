// Project namespaces that files import but that hold nothing this code uses; declared so the
// imports resolve.

namespace Scripts.Common { }

namespace Scripts.GameLogic.Common { }

namespace Scripts.GameLogic.SkillSystem { }

namespace Scripts.Tables { }

namespace Scripts.Core.UI { }

namespace Scripts.Core.Audio { }

namespace Scripts.UI.Configs { }

namespace Scripts.Manager { }

namespace Scripts.Factory { }

namespace SnakeBalls.UI { }

namespace Definitions { }

namespace GameCore { }
